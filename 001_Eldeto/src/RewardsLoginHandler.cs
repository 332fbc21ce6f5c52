/*
 * Shows the login prizes returned by the server one panel at a time and sends the claim for each.
 * Awake uses a static timestamp shared across instances to decide whether to run at all. Start
 * then requests the prize list and starts a 2-second fallback that closes the handler if no list
 * has arrived. ShowPrizePanel walks the stored items by m_PriseIndex, opens a panel matching each
 * item's type and skips items no panel accepts. The panel's draw callback calls DrawPrize, and a
 * successful fetch response credits the money and advances to the next item.
 */
using UnityEngine;
using System;
using Eldeto.Common;
using System.Collections;
using System.Collections.Generic;

public class RewardsLoginHandler : MonoBehaviour
{
    public RewardsModule Module;
    /// <summary>
    /// The panel on screen; while it is non-null, ShowPrizePanel opens no other.
    /// </summary>
    protected RewardsPopPanelBase PopPanel;

    /// <summary>
    /// Details of the most recent claim. The fetch success credits them, and the next ack sends
    /// them as its previous pick.
    /// </summary>
    protected int m_LastDrawType;
    protected int m_LastDrawNum;
    protected int m_LastDrawCategory;
    /// <summary>
    /// Stays -1 until the first list arrives, which sets it to 0; later lists keep the current
    /// position.
    /// </summary>
    protected int m_PriseIndex = -1;
    protected ArrayList m_PrizeItems;
    /// <summary>
    /// Static and shared by every instance. A list with a positive ask id updates it, and its
    /// initial value lies far in the past, so the first instance always handles.
    /// </summary>
    protected static DateTime LastHandleTime = new DateTime(2003, 3, 10);
    protected bool m_IsNeedHandle;
    protected bool m_HasDrawn;

    private void Awake()
    {
        m_IsNeedHandle = IsNeedToHandle();
        if (m_IsNeedHandle)
        {
            Debug.Log("------RewardsLoginHandler.cs----------To handle----init----");
            Module.RegisterMsgHandler(HandleMsgs);
        }
        else
        {
            Debug.Log("------RewardsLoginHandler.cs---------not need handle----Complete----");
            HandleComplete();
        }
    }

    private void Start()
    {
        if (m_IsNeedHandle)
        {
            RequestPriseList();
            StartCoroutine(WaitNoPrizeRespAutoHide());
        }
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        Module.UnRegisterMsgHandler(HandleMsgs);
    }

    /// <summary>
    /// m_PrizeItems is set only by a list with a positive ask id, so a missing or empty-handed
    /// response closes the handler here.
    /// </summary>
    private IEnumerator WaitNoPrizeRespAutoHide()
    {
        yield return new WaitForSeconds(2.0f);
        if (m_PrizeItems == null)
        {
            Debug.Log("----RewardsLoginHandler----WaitNoPrizeRespAutoHide--");
            HandleComplete();
        }
        yield return null;
    }
    /// <summary>
    /// return true--the msg should not handle by other dll module
    /// </summary>
    public bool HandleMsgs(MsgItem item)
    {
        // Matches on sub-id only, reading the static response data. A non-positive ask id means
        // nothing to claim.
        if (item.idSub == Pub.SUB_WPSERVER_LOGIN_PRISE_INFO)//prize list resp
        {
            Debug.Log("----RewardsLoginHandler----receive---WPServer_RespLoginPriseInfo--askid=" + WPServer_RespLoginPriseInfoAll.lAskID);
            if (WPServer_RespLoginPriseInfoAll.lAskID <= 0)
            {
                HandleComplete();
                return true;
            }
            LastHandleTime = DateTime.Now;
            m_PrizeItems = WPServer_RespLoginPriseInfoAll.Items;

            if (m_PriseIndex < 0)
            {
                m_PriseIndex = 0;
            }

            Debug.Log("-----m_PrizeItems.Count=" + m_PrizeItems.Count);
            if (m_PrizeItems.Count <= 0)
            {
                HandleComplete();
            }
            else
            {
                ShowPrizePanel();
            }
        }
        else if (item.idSub == 166)//WPServer_FetchPrise
        {
            var msg = (WPServer_FetchPriseResp)item.msg;
            // On failure the dialog callback drops the panel and moves on without crediting
            // anything.
            if (msg.iResult != 0)
            {
                Debug.Log("--RewardsLoginHandler.cs--WPServer_FetchPriseResp---iResult=" + msg.iResult + "---iPriseType=" + msg.iPriseType + "--iPriseNum=" + msg.iPriseNum);
                Dialog.Show(RewardsModule.GetLanguageText("draw_prize_failed") + "(" + msg.iResult + ")", this.ShowDrawErrorCallBack, true);
                return true;
            }
            Debug.Log("--RewardsLoginHandler.cs--WPServer_FetchPriseResp---success!!!");
            // Credits locally the amount and type recorded by DrawPrize.
            RewardsModule.RefreshUserMoney(m_LastDrawNum, m_LastDrawType);
            Destroy(PopPanel.gameObject);
            PopPanel = null;
            m_PriseIndex++;
            ShowPrizePanel();
        }

        return true;
    }

    private void ShowDrawErrorCallBack(bool isOk)
    {
        Destroy(PopPanel.gameObject);
        PopPanel = null;
        m_PriseIndex++;
        ShowPrizePanel();
    }

    protected void RequestPriseList()
    {
        var msg = new WPServer_ReqLoginPriseInfo();
        msg.wGameID = RewardsModule.GameId;
        msg.dwUserID = RewardsModule.LoginUserId;
        Module.SendMsg(msg);
    }

    /// <summary>
    /// Recurses through the items and finishes once the index passes the end. An item of an unknown
    /// type, or one whose panel rejects it in SetData, is skipped.
    /// </summary>
    protected void ShowPrizePanel()
    {
        if (PopPanel != null)
        {
            return;
        }

        if (m_PriseIndex >= m_PrizeItems.Count)
        {
            Debug.Log("----RewardsLoginHandler.cs---ShowPrizePanel()-----HandleComplete--------");
            HandleComplete();
            return;
        }
        var data = m_PrizeItems[m_PriseIndex];
        if (data is LoginAwardRespUnit)
        {
            PopPanel = RewardsLoginPanel.ShowPanel(gameObject);
        }
        else if (data is SpecialTimeAwardRespUnit)
        {
            PopPanel = RewardsSpecialTimePanel.ShowPanel(gameObject);
        }
        else
        {
            m_PriseIndex++;
            ShowPrizePanel();
            return;
        }

        // The callback is assigned before SetData so the panel can claim as soon as it shows.
        PopPanel.DoDrawPrize = DrawPrize;
        if (!PopPanel.SetData(data))
        {
            Destroy(PopPanel.gameObject);
            PopPanel = null;
            m_PriseIndex++;
            ShowPrizePanel();
        }
    }

    protected void DrawPrize()
    {
        Debug.Log("-----DrawPrize---SendMsg-----");
        // The first claim is sent as a plain fetch, even when earlier items were skipped. Later
        // claims send an ack that also carries the previous pick's category, type and amount, so
        // the previous pick must be recorded every time.
        if (!m_HasDrawn)
        {
            m_HasDrawn = true;
            var msg = new WPServer_FetchPrise();
            // The user and ask id come from the static list response, the prize fields from the
            // panel.
            msg.dwUserID = WPServer_RespLoginPriseInfoAll.dwUserID;
            msg.lAskID = WPServer_RespLoginPriseInfoAll.lAskID;
            msg.iCategory = PopPanel.PrizeCategory;
            msg.iPriseType = PopPanel.PrizeType;
            msg.iPriseNum = PopPanel.PrizeNum;

            m_LastDrawCategory = msg.iCategory;
            m_LastDrawType = msg.iPriseType;
            m_LastDrawNum = msg.iPriseNum;
            Module.SendMsg(msg);
        }
        else//second or third
        {
            var msg = new WPServer_FetchPriseAck();
            msg.bContinued = 1;
            msg.dwUserID = WPServer_RespLoginPriseInfoAll.dwUserID;
            msg.lAskID = WPServer_RespLoginPriseInfoAll.lAskID;
            msg.iCategory = PopPanel.PrizeCategory;
            msg.iPriseType = PopPanel.PrizeType;
            msg.iPriseNum = PopPanel.PrizeNum;

            msg.iPreCategory = m_LastDrawCategory;
            msg.iPrePriseType = m_LastDrawType;
            msg.iPrePriseNum = m_LastDrawNum;

            m_LastDrawCategory = msg.iCategory;
            m_LastDrawType = msg.iPriseType;
            m_LastDrawNum = msg.iPriseNum;
            Module.SendMsg(msg);
        }
    }


    /// <summary>
    /// True when more than 5 seconds have passed since the last list. For example, an instance
    /// created 3 seconds after a list closes at once.
    /// </summary>
    protected bool IsNeedToHandle()
    {
        if ((DateTime.Now - LastHandleTime).TotalSeconds > 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Destroys the parent, which also removes the panels parented to this object; OnDestroy then
    /// unregisters.
    /// </summary>
    protected void HandleComplete()
    {
        Destroy(transform.parent.gameObject);
    }
}
