/*
 * Builds and removes the win-summary panel and its toggle button under the scene object
 * "PanelRoot", and fills each player's list of won tiles. addHuPai(HuResult) and addHuCard write
 * HuMaJiangPai entries into GamingData.CardPlayers. ShowHuPaiPanel then reads those lists through
 * HuPaiList, adding one row per seat (addUserHuPai) and one tile widget per win
 * (addHuPai(GameObject,int)). The static HuPaiPanel and ChaHuButton fields hold the live
 * instances, and ChaHu and ShowChaHuButton read a non-null HuPaiPanel as "panel open". ini clears
 * both references so the next show builds new objects.
 */
using UnityEngine;
using Eldeto.Game.MaJiang.Base;
using System.Collections.Generic;

/// <summary>
/// 吃胡工具类
/// </summary>
public class ChaHuUtil
{
    /// <summary>
    /// 吃胡高度
    /// </summary>
    private const int huPaiPanelHeight = 371;
    /// <summary>
    /// 吃胡宽度
    /// </summary>
    private const int huPaiPanelWidth = 559;
    /// <summary>
    /// 吃胡按钮x坐标
    /// </summary>
    private const int buttonX = 389;
    /// <summary>
    /// 吃胡按钮y坐标
    /// </summary>
    private const int buttonY = -214;
    /// <summary>
    /// Panel instance last built by ShowHuPaiPanel; ChaHu and ShowChaHuButton use its null state to
    /// decide whether the panel is open.
    /// </summary>
    private static GameObject HuPaiPanel;
    /// <summary>
    /// Instantiated once by ShowChaHuButton, then only activated or deactivated until ini destroys
    /// it.
    /// </summary>
    private static GameObject ChaHuButton;
    /// <summary>
    /// 吃胡时方向表
    /// </summary>
    private static string[] arrowNames = 
    new string[] { 
            "zimo",
            "hu_arrow_right",
            "hu_arrow_up",
            "hu_arrow_left"
    };


    /// <summary>
    /// 初始化
    /// </summary>
    public static void ini()
    {
        // References are cleared after destruction so the next Show call instantiates fresh
        // objects instead of touching destroyed ones.
        HideHuPaiPanel();
        Object.Destroy(ChaHuButton);
        HuPaiPanel = null;
        ChaHuButton = null;
    }
    /// <summary>
    /// 显示测试吃胡
    /// </summary>
    public static void ShowTestHuPaiPanel()
    {
        // Test entries are appended to the existing lists, so each call adds ten more sample wins
        // per player.
        HuPaiList.ins().addTestHuPai();
        ShowHuPaiPanel();
    }
    /// <summary>
    /// 显示吃胡面板
    /// </summary>
    public static void ShowHuPaiPanel()
    {
        // Setting this flag after a click keeps HidePanelUtil's delayed hide-on-click from closing
        // the panel that was just opened.
        HidePanelUtil.showChaHuPanel = true;
        // The old panel is destroyed first, so repeated calls rebuild the panel rather than
        // stacking copies.
        Object.Destroy(HuPaiPanel);
        GameObject panelRoot = GameObject.Find("PanelRoot");
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/HuPaiPanel");
        GameObject newObj = (GameObject)Object.Instantiate(prefab);
        newObj.transform.parent = panelRoot.transform;
        newObj.transform.localScale = prefab.transform.localScale;
        newObj.transform.localPosition = new Vector3(0, 0, -35);
        // Rows are filled before the field is assigned, so HuPaiPanel only ever points to a
        // populated panel.
        addUserHuPai(newObj);
        HuPaiPanel = newObj;
    }

    /// <summary>
    /// Appends one entry per sub-result to the winning seat's list, indexed by OprTurn. Every entry
    /// shares huResult.pai, and its orientation comes from translateTheDir(DstTurn, OprTurn).
    /// Existing entries are kept.
    /// </summary>
    public static void addHuPai(HuResult huResult)
    {
        // subHuList is an ArrayList, so foreach casts each element to SubHuResult and throws
        // InvalidCastException on any other type.
        foreach (HuResult.SubHuResult subHu in huResult.subHuList)
        {
            Orientation orientation = GamingData.translateTheDir(huResult.DstTurn, subHu.OprTurn);
            HuMaJiangPai huPai = new HuMaJiangPai(huResult.pai, orientation, subHu.fan);
            GamingData.CardPlayers[(int)subHu.OprTurn].HuPaiList.Add(huPai);
        }
    }

    /// <summary>
    /// 加载玩家胡牌
    /// </summary>
    private static void addUserHuPai(GameObject huPaiPanel)
    {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/UserHuPai");
        int firstHeight = -50;
        int huPaiHeight = 185;
        int rowGap = 9;
        

        // Rows share x = -249. With firstY 135 and a step of 89, seats 0 to 3 land at y = 135, 46,
        // -43 and -132.
        int targetX = 30 - 279;
        int firstY = huPaiHeight +firstHeight;
        int offsetY = 80+rowGap;

        HuPaiList huPaiList = HuPaiList.ins();
        // Always four rows, one per seat index 0–3, whether or not that seat has any wins.
        for (int i = 0; i < 4; i++)
        {
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            newObj.transform.parent = huPaiPanel.transform;
            newObj.transform.localScale = prefab.transform.localScale;
            newObj.transform.localPosition = new Vector3(targetX, firstY - (offsetY * i), -1);

            newObj.transform.Find("Orientation").GetComponent<UISprite>().spriteName = huPaiList.getSprite(i);
            newObj.transform.Find("UserName").GetComponent<UILabel>().text = huPaiList.getUserName(i);
            UILabel label = newObj.transform.Find("Total").GetComponent<UILabel>();
            // Every "9" in the prefab's Total text is replaced by the seat's summed fan from
            // getHuPaiCount.
            label.text = label.text.Replace("9", huPaiList.getHuPaiCount(i) + "");
            addHuPai(newObj, i);
        }
    }

    /// <summary>
    /// Places a seat's wins left to right at x = 155 + 32·i, so ten tiles run from 155 to 443.
    /// </summary>
    private static void addHuPai(GameObject userHuPai, int userIndex)
    {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/HuPai");
        List<HuMaJiangPai> hupaiList = HuPaiList.ins().getHuMaJiangPaiList(userIndex);
        int offset = 32;
        int firstX = 155;
        for (int i = 0; i < hupaiList.Count; i++)
        {
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            newObj.transform.parent = userHuPai.transform;
            newObj.transform.localScale = prefab.transform.localScale;
            newObj.transform.localPosition = new Vector3(firstX + (offset * i), 0, -1);
            newObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = hupaiList[i].maJiangPai.getSpriteName();
            // The orientation's integer value indexes arrowNames, so it must be in 0–3.
            newObj.transform.Find("Arrow").GetComponent<UISprite>().spriteName = arrowNames[(int)hupaiList[i].userOrientation];
            newObj.transform.Find("Label").GetComponent<UILabel>().text = hupaiList[i].fan.ToString();
            // Runs after the sprite name is set, so the arrow is resized to the new sprite's
            // native size.
            newObj.transform.Find("Arrow").GetComponent<UISprite>().MakePixelPerfect();
        }
    }

    /// <summary>
    /// 吃胡
    /// </summary>
    public static void ChaHu()
    {
        // Toggles the panel: it builds the panel when none exists and destroys it otherwise.
        if (HuPaiPanel == null)
        {
            ShowHuPaiPanel();
        }
        else
        {
            Object.Destroy(HuPaiPanel);
            HuPaiPanel = null;
        }
        Debug.Log("ChaHu");
    }

    /// <summary>
    /// 隐藏吃胡面板
    /// </summary>
    public static void HideHuPaiPanel()
    {
        // The field is not reset here. Unity's overloaded == reports the object as null once the
        // deferred destroy has completed.
        Object.Destroy(HuPaiPanel);
    }


    /// <summary>
    /// 显示吃胡按钮
    /// </summary>
    public static void ShowChaHuButton()
    {
        // Instantiated only on the first call; later calls just reactivate the stored button.
        if (ChaHuButton == null)
        {
            GameObject panelRoot = GameObject.Find("PanelRoot");
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Game/ChaTingButton");
            GameObject newObj = (GameObject)Object.Instantiate(prefab);
            newObj.transform.parent = panelRoot.transform;
            newObj.transform.localScale = prefab.transform.localScale;
            newObj.transform.localPosition = new Vector3(buttonX, buttonY, 0);
            UIButtonMessage message = newObj.GetComponent<UIButtonMessage>();
            message.target = panelRoot;
            // UIButtonMessage invokes a method with this name on PanelRoot.
            // GameButtonMessager.ChaHu is such a method, and it forwards to ChaHu().
            message.functionName = "ChaHu";
            // Reuses the ChaTing button prefab with the chahu sprites swapped in; hover shows the
            // same sprite as normal.
            UIImageButton imageButton = newObj.GetComponent<UIImageButton>();
            string normalSprite = "btn_chahu";
            string highSprite = "btn_chahu_s";
            imageButton.normalSprite = normalSprite;
            imageButton.hoverSprite = normalSprite;
            imageButton.pressedSprite = highSprite;
            imageButton.transform.Find("Background").GetComponent<UISprite>().spriteName = normalSprite;
            ChaHuButton = newObj;
        }
        ChaHuButton.SetActive(true);

        // An open panel is rebuilt so that it shows the latest win lists.
        if (HuPaiPanel != null)
        {
            ShowHuPaiPanel();
        }

    }
    /// <summary>
    /// 隐藏吃胡按钮
    /// </summary>
    public static void HideChaHuButton()
    {
        if (ChaHuButton != null)
        {
            ChaHuButton.SetActive(false);
        }

    }


    /// <summary>
    /// Replaces the seat's list rather than appending to it. Each card's orientation comes from
    /// translateTheDir(m.Idx, userDirection). An empty array leaves the list empty.
    /// </summary>
    internal static void addHuCard(SitDirection userDirection, MjHuBaseData[] huCardList)
    {
        GamingData.CardPlayers[(int)userDirection].HuPaiList.Clear();
        foreach (MjHuBaseData m in huCardList)
        {
            Orientation orientation = GamingData.translateTheDir(m.Idx, userDirection);
            HuMaJiangPai huPai = new HuMaJiangPai(MaJiangPai.Convert(m.Card), orientation, m.Fan);
            GamingData.CardPlayers[(int)userDirection].HuPaiList.Add(huPai);
        }
    }


}
