/*
 * Manages the claim-button panel that is shown when the local player is offered peng, gang, ting
 * or hu, and turns button clicks into outgoing messages. ShowPanel(MsgMjOperFlag) stores the offer
 * in a static field that the click handlers later read, so a handler relies on a prior ShowPanel
 * call; ini clears that state. Each handler sends its message, calls Robot.Show with false for the
 * local seat and destroys the panel. When a gang has several candidate tiles, a selection view is
 * opened, and showGangSelect tracks it until clearGangState closes it.
 */
using System;
using Eldeto.Game.MaJiang.Base;
using System.Collections.Generic;
using UnityEngine;

public class ButtonPanelUtil
{
    /// <summary>
    /// The panel instance on screen; it is destroyed on every new show, on hide and on ini.
    /// </summary>
    private static GameObject ButtonPanel = null;
    /// <summary>
    /// The last offer received; PengAction, GangAction and HuAction read PlayedCard and OperCards
    /// from it.
    /// </summary>
    private static MsgMjOperFlag mjOperFlagMsg = null;
    /// <summary>
    /// True while the selection view opened by PaiOperation.Gang is showing.
    /// </summary>
    private static bool showGangSelect = false;

    public static void ini()
    {
		// Resets every static field so nothing from a previous round reaches the handlers.
		mjOperFlagMsg = null;
        showGangSelect = false;
        UnityEngine.Object.Destroy(ButtonPanel);
        ButtonPanel = null;
       
    }
	public static void ShowPanel(MsgMjOperFlag mmjOperFlagMsg)
	{
		ButtonPanelUtil.mjOperFlagMsg = mmjOperFlagMsg;

		//处理选择项
		bool[] states = {mjOperFlagMsg.IsCanPeng,mjOperFlagMsg.IsCanGang,mjOperFlagMsg.IsCanTing,mjOperFlagMsg.IsCanHu};
		// The states order is peng, gang, ting, hu. If nothing is allowed, the panel is hidden
		// instead of shown.
		if(mjOperFlagMsg.IsCanPeng ||mjOperFlagMsg.IsCanGang||mjOperFlagMsg.IsCanTing||mjOperFlagMsg.IsCanHu)
		{
			DebugManager.Log("@@@@xyz@@@@     ShowPanel " +	mjOperFlagMsg.IsCanPeng + mjOperFlagMsg.IsCanGang + mjOperFlagMsg.IsCanTing + mjOperFlagMsg.IsCanHu );

				MjUICardType pai = mjOperFlagMsg.PlayedCard;
				DebugManager.Log(" mjOperFlagMsg.PlayedCard " +  pai );
				
			ShowPanel(states);

		}else
		{
			hidePanel();
		}

	}

    public static void ShowPanel(bool[] states)
    {
		
	   // The previous panel is destroyed before a new one is built, so repeated offers do not
	   // stack panels.
	   UnityEngine.Object.Destroy(ButtonPanel);
        GameObject PanelRoot = GameObject.Find("PanelRoot");
        GameObject gameObject = (GameObject)Resources.Load("Prefabs/Game/ButtonPanel");
        GameObject game =((GameObject)UnityEngine.Object.Instantiate(gameObject));
        game.transform.parent = PanelRoot.transform;
        game.transform.localScale = gameObject.transform.localScale;
        game.transform.localPosition = new Vector3(0,-40, -5);
        UIButtonMessage btnMessage = game.transform.Find("PengButton").GetComponent<UIButtonMessage>();
        // Each button sends its click by function name to PanelRoot, under the names PengAction,
        // GangAction, HuAction and PassAction.
        btnMessage.target = PanelRoot;
        btnMessage.functionName = "PengAction";
        CheckButtonState(game, "PengButton", states[0], "peng_n");
        btnMessage = game.transform.Find("GangButton").GetComponent<UIButtonMessage>();
        btnMessage.target = PanelRoot;
        btnMessage.functionName = "GangAction";
        CheckButtonState(game, "GangButton", states[1], "gang_n");
        btnMessage = game.transform.Find("HuButton").GetComponent<UIButtonMessage>();
        btnMessage.target = PanelRoot;
        btnMessage.functionName = "HuAction";
        // states[3] is the hu flag; the pass button is never hidden.
        CheckButtonState(game, "HuButton", states[3], "hu_n");
        btnMessage = game.transform.Find("PassButton").GetComponent<UIButtonMessage>();
        btnMessage.target = PanelRoot;
        btnMessage.functionName = "PassAction";

        
        ButtonPanel = game;

    }

    public static void CheckButtonState(GameObject buttonPanel, string name, bool state, string disableSprite)
    {

        UIImageButton uiBtn = buttonPanel.transform.Find(name).GetComponent<UIImageButton>();
        // Only hides a button when its action is not allowed; it never re-enables one.
        if (!state)
        {
			uiBtn.gameObject.SetActive(false);
        }
    }

    public static void PengAction()
    {
		// Claims the tile recorded in the stored offer.
		MsgMjUserPeng m = new MsgMjUserPeng();
		m.OperCard = mjOperFlagMsg.PlayedCard;
		MaJiangGameModule.Instance.SendMsg(m);
        DebugManager.Log("@@@@xyz@@@@   PengAction" + mjOperFlagMsg.PlayedCard);
		Robot.Show(GamingData.CurrentIdx, false);
        hidePanel();

    }

    /// <summary>
    /// A MJ_GRABTYPE_GANG_ZG entry means kong on the played card, which is sent at once. Otherwise the
    /// concealed and added-kong candidates are combined. A single candidate is sent directly;
    /// several open the selection view, which must later be closed through clearGangState.
    /// </summary>
    public static void GangAction()
    {
        Robot.Show(GamingData.CurrentIdx, false);
		Dictionary<MjBaseDef, MjUICardList> OperCards = mjOperFlagMsg.OperCards;

		
		DebugManager.Log("@@@@xyz@@@@   GangAction ");
		printDictionary(OperCards);
		// A kong on the played card needs no choice, so it is sent right away.
		if(OperCards.ContainsKey(MjBaseDef.MJ_GRABTYPE_GANG_ZG))
		{
		
			 MsgMjUserGang  Msg = new  MsgMjUserGang();
			Msg.GangOper = MjBaseDef.MJ_GRABTYPE_GANG_ZG;
			Msg.OperCard = mjOperFlagMsg.PlayedCard;
			MaJiangGameModule.Instance.SendMsg(Msg);

			
			DebugManager.Log("@@@@xyz@@@@   GangAction type " + Msg.GangOper.ToString() + " OperCard " + Msg.OperCard.ToString());
           hidePanel();
		}
		else
		{
		 MjUICardList list_an = null;
        MjUICardList list_mgbu= null;
        
		if(OperCards.ContainsKey(MjBaseDef.MJ_GRABTYPE_GANG_AN))
		{
			list_an =OperCards[MjBaseDef.MJ_GRABTYPE_GANG_AN];
			DebugManager.Log("@@@@xyz@@@@   list_an " + list_an + " " + list_an.Length);
			
		}

		if(OperCards.ContainsKey(MjBaseDef.MJ_GRABTYPE_GANG_MX))
		{
			list_mgbu=OperCards[MjBaseDef.MJ_GRABTYPE_GANG_MX];
			DebugManager.Log("@@@@xyz@@@@   list_bu " + list_mgbu + " " + list_mgbu.Length);
		}

		// Example: concealed [A] and added [B] give [A, B], so the selection view opens. An empty
		// merge also takes the selection branch.
		MaJiangPai[] gangPaiArray = merge(list_an, list_mgbu);
		DebugManager.Log("@@@@xyz@@@@   gangPaiArray " + gangPaiArray + " gangPaiArray.Length " + gangPaiArray.Length);
		foreach(MaJiangPai pai in gangPaiArray)
		{
			DebugManager.Log("@@@@xyz@@@@   gangPaiArray  pai " + pai);
		}

        if (gangPaiArray.Length == 1)
        {
            // A single candidate goes straight to GangAction(pai).
            GangAction(gangPaiArray[0]);
        }
        else
        {
            PaiOperation.Gang(gangPaiArray);
            showGangSelect = true;
        }
		}

    }

	public static void printDictionary(Dictionary<MjBaseDef , MjUICardList> OperCards)
	{
		foreach(KeyValuePair<MjBaseDef, MjUICardList> kvp in OperCards)
		{
	
			DebugManager.Log("@@@@xyz@@@@   OperCards key " + kvp.Key);
			MjUICardList list = kvp.Value;
			for(int i =0;i<list.Length;i++)
				{
					DebugManager.Log("@@@@xyz@@@@   OperCards  pai " + list[i]);
			}
		}
	}
    public static void clearGangState()
    {

        // Ends the view only if it was opened; otherwise the call does nothing.
        if (showGangSelect)
        {
            PaiOperation.EndGang();
            showGangSelect = false;
        }
    }

    public static void GangAction(MaJiangPai pai)
    {
		 MsgMjUserGang  Msg = new  MsgMjUserGang();
		 List<MaJiangPai> list = GamingData.CardPlayers[(byte) GamingData.CurrentIdx].pai.shouzhong.MjList;
		 // The kong type is decided from the current hand: a concealed kong if isAnGang holds,
		 // otherwise it is sent as MJ_GRABTYPE_GANG_MX.
		 bool isAnGang = MaJiangPaiListUtil.isAnGang(list, pai);
		 if(isAnGang)
		 {
			 Msg.GangOper = MjBaseDef.MJ_GRABTYPE_GANG_AN;
			
		 }else
		 {
			 Msg.GangOper = MjBaseDef.MJ_GRABTYPE_GANG_MX;
		 }
		Msg.OperCard = pai.Convert();
		MaJiangGameModule.Instance.SendMsg(Msg);

        DebugManager.Log("@@@@xyz@@@@   GangAction type " + Msg.GangOper.ToString() + " OperCard " + Msg.OperCard.ToString());
        // Closes any open selection view before the panel is destroyed.
        clearGangState();
		Robot.Show(GamingData.CurrentIdx, false);
        hidePanel();

    }
    public static void HuAction()
    {
		Debug.Log("ButtonPanelUtil HuAction");
		MsgMjUserHu m = new MsgMjUserHu();
		m.OperCard = mjOperFlagMsg.PlayedCard;
		MaJiangGameModule.Instance.SendMsg(m);
        DebugManager.Log("@@@@xyz@@@@   HuAction" + mjOperFlagMsg.PlayedCard);
        // Marks that a win was claimed, for HuUtil.
        HuUtil.hasHu = true;
		Robot.Show(GamingData.CurrentIdx, false);
        hidePanel();

    }

    public static void PassAction()
    {
        // Closes any open gang selection before sending the cancel.
        clearGangState();

        Debug.Log("@@@@xyz@@@@  PassAction");
		MsgMjUserCancelGrab m = new MsgMjUserCancelGrab();
		MaJiangGameModule.Instance.SendMsg(m);
		Robot.Show(GamingData.CurrentIdx, false);
        hidePanel();

    }


    public static void hidePanel()
    {
        UnityEngine.Object.Destroy(ButtonPanel);
        Debug.Log("@@@@xyz@@@@  hidePanel");
    }
    public static bool isEmpty(Eldeto.Game.MaJiang.Base.MjUICardList mjUICardList)
    {

        // Treats null and zero-length lists the same.
        return mjUICardList == null || mjUICardList.Length == 0;
    }

    /// <summary>
    /// Output order is the first concealed candidate, then added-kong candidates, then the other
    /// concealed candidates from index 1 on, each once.
    /// </summary>
    public static MaJiangPai[] merge(MjUICardList list_an, MjUICardList list_bu)
    {
        // Example: list_an = [A, C] and list_bu = [B] give [A, B, C]. The ArrayList is then copied
        // into a typed array of the same count.
        System.Collections.ArrayList paiList = new System.Collections.ArrayList();

        if (!isEmpty(list_an))
        {
            paiList.Add(MaJiangPai.Convert(list_an[0]));
        }
        addToList(paiList, list_bu);
        if (list_an != null)
        {
            for (int i = 1; i < list_an.Length; i++) //刚刚抓的牌不能暗杠了 所以一张只能杠一次
            {
                paiList.Add((MaJiangPai.Convert(list_an[i])));
            }
        }


        MaJiangPai[] mpaiArray = new MaJiangPai[paiList.Count];
        int j=0;
        foreach (MaJiangPai pai in paiList)
        {
            mpaiArray[j] = pai;
            j++;
        }
        return mpaiArray;
    }

    public static void addToList(System.Collections.ArrayList paiList, MjUICardList mjUICardList)
    {
        // A null list adds nothing, and duplicates are not filtered.
        if (mjUICardList != null)
        {

            for (int i = 0; i < mjUICardList.Length; i++)
            {

                paiList.Add(MaJiangPai.Convert(mjUICardList[i]));
            }
        }
    }
}
