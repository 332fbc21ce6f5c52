/*
 * Hub for the rewards UI. It receives messages from CommModule, keeps the user's money in step
 * with score updates, and forwards every hall message to handlers registered by the rewards
 * components through one multicast delegate. Recovery messages are cached in static fields. A
 * cached one is shown when the next arrives, after more than a second in Update, or when a module
 * starts. Outgoing messages go through HallModule, and static helpers credit prizes and look up
 * texts under TEXT_PATH.
 */
using System;

using Eldeto.Common;
using UnityEngine;

public class RewardsModule : MonoBehaviour
{
    public const string TEXT_PATH = "SydazoCommon/Text/module";

    public const float BASE_Z = -100;
    public const string BASE_PATH = "SydazoCommon/Modules/Rewards/";

    public GameObject RootPanel;

    protected UiMsgHandler m_Handler;
    /// <summary>
    /// Static, so a cached recovery message outlives this instance and is shown by the next
    /// module's Start.
    /// </summary>
    protected static MsgItem s_RecoveryMsg;
    protected static float s_RecoveryTime;

    public static short GameId
    {
        get
        {
            return GameMain.GAME_ID;
        }
    }

    public static uint LoginUserId
    {
        get
        {
            return (uint)GameMain.CurrentUser.Uid;           
        }        
    }

	private void Awake ()
    {
  
	}
	
    // Use this for initialization
	private void Start ()
    {
        CommModule.Singleton.RegUiMsgHandler(HandleMsgs);
	    HandleCachedRecoveryMsg();
	}
	
	// Update is called once per frame
	private void Update ()
    {
        // Shows a cached recovery message once it is more than one second old.
        if (s_RecoveryMsg != null && Time.time - s_RecoveryTime > 1)
        {
            HandleCachedRecoveryMsg();
        }
	}

    protected bool HandleMsgs(MsgItem item)
    {
        if (item.idMain != Pub.MAIN_CLT2HALL)
        {
            return false;
        }

        // Any message already cached is shown before the new one replaces it.
        if (item.idSub == 168)   //WPServer_RecoverCury
        {
            Log("RewardsModule----WPServer_RecoverCury");
            HandleCachedRecoveryMsg();
            s_RecoveryMsg = item;
            s_RecoveryTime = Time.time;
            return true;
        }

        if (item.idSub == 80)   //WP_WPServerUpdateScoreMoney
        {
            var msg = (WP_WPServerUpdateScoreMoney)item.msg;
            Log("RewardsModule----WP_WPServerUpdateScoreMoney--userid=" + msg._userID + "; money=" + msg.eMoney);
            // Only the current user's update changes money. The three stored copies are set
            // together, and the message then continues on to the registered handlers.
            if (msg._userID == GameMain.CurrentUser.Uid)
            {
                GameMain.CurrentUser.Coin = msg.eMoney;
                GameMain.Coin = msg.eMoney;
                HallLogic.m_selfinfo.iMoney = msg.eMoney;

                if (RefreshMoneyCallBack != null)
                {
                    RefreshMoneyCallBack();
                }
            }
            
        }

        // Each registered handler is called, and an exception is only logged. The handlers' return
        // values are not used; true is returned whenever any handler exists.
        if (m_Handler != null)
        {
            try
            {
                m_Handler(item);
            }
            catch (Exception e)
            {
                Log(e.ToString());
            }
            return true;
        }
        return false; 
    }
    public static RefreshMoneyForRewards RefreshMoneyCallBack = null;


    public void Log(string txt)
    {
        Debug.Log(txt);
    }

    /// <summary>
    /// Combines delegates, so registering the same handler twice calls it twice per message.
    /// </summary>
    public void RegisterMsgHandler(UiMsgHandler handler)
    {
        if (m_Handler == null)
        {
            m_Handler = handler;
        }
        else
        {
            m_Handler += handler;
        }
    }

    public void UnRegisterMsgHandler(UiMsgHandler  handler)
    {
        if (m_Handler != null)
        {
            m_Handler -= handler;
        }
    }

    public void SendMsg(object msg)
    {
        HallModule.Singleton.SendMsg(msg, 100);
    }

    /// <summary>
    /// Without an assigned panel, pop messages attach to this object's parent.
    /// </summary>
    public void ShowTopPopText(string txt)
    {
        if (RootPanel == null)
        {
            RootPanel = transform.parent.gameObject;
        }
        PopMessageUtil.showPopMessage(txt, RootPanel);
    }

    /// <summary>
    /// Type 103 adds to Golden and 101 adds to Coin; any other type is only logged. The money
    /// callback runs in every case.
    /// </summary>
    public static void RefreshUserMoney(int priseNum, int prizeType)
    {
        if (prizeType == 103)
        {
            GameMain.CurrentUser.Golden +=  priseNum;
            Debug.Log("-------RewardsModule.cs-----RefreshUserMoney---Golden=" + GameMain.CurrentUser.Golden + "---priseNum=" + priseNum);
        }
        else if (prizeType == 101)
        {
            GameMain.CurrentUser.Coin = GameMain.CurrentUser.Coin + priseNum;
            Debug.Log("-------RewardsModule.cs-----RefreshUserMoney---Coin=" + GameMain.CurrentUser.Coin + "---priseNum=" + priseNum);
        }
        else
        {
            Debug.LogError("------RewardsModule.cs----RefreshUserMoney----not handle this prize type---");
        }

        if (RefreshMoneyCallBack != null)
        {
            RefreshMoneyCallBack();
        }
    }

    protected void HandleCachedRecoveryMsg()
    {
        if (s_RecoveryMsg == null)
        {
            return;
        }
        HandleRecoveryMsg((WPServer_RecoverCury)s_RecoveryMsg.msg);
        s_RecoveryMsg = null;
    }

    /// <summary>
    /// Fills the valve and prize placeholders of the recovery text and pops it on RootPanel.
    /// </summary>
    protected void HandleRecoveryMsg(WPServer_RecoverCury msg)
    {
        Log("------HandleRecoveryMsg------msg.iValvecrny=" + msg.iValvecrny + "---msg.iPriseNum=" + msg.iPriseNum);
        string txt = GetLanguageText("rewards_recovercury");
        txt = txt.Replace("{valvecrny}", msg.iValvecrny.ToString()).Replace("{prizenum}", msg.iPriseNum.ToString());
        PopMessageUtil.showPopMessage(txt, RootPanel);
    }

    public static string GetLanguageText(string key)
    {
        return GameMain.GetLanguageText(TEXT_PATH, key);
    }
}
