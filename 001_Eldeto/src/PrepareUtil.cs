using Eldeto.Game.MaJiang.Base;
using UnityEngine;

/// <summary>
/// 准备: the ready button (Camera/Anchor/PrepareButton, its UIButtonMessage calls
/// GameButtonMessager.Prepare on PanelRoot), the ready countdown (Camera/Anchor/PrepareLeaveTime)
/// and the ready marks in the waiting headers.
/// </summary>
public class PrepareUtil
{
    private static PrepareLeaveTime s_LeaveTime;

    /// <summary>
    /// A new round (a table entered, a desk changed, a hand over): nobody is ready yet.
    /// </summary>
    public static void ini()
    {
        for (int i = 0; i < 4; i++)
        {
            if (GamingData.CardPlayers[i] != null)
            {
                GamingData.CardPlayers[i].prepared = false;
            }
        }
        hidePreparedHint();
        Prepare();
    }

    /// <summary>
    /// Waits for the player to get ready: the button and the countdown.
    /// </summary>
    public static void Prepare()
    {
        if (GamingData.CardPlayers[(int)GamingData.CurrentIdx].prepared)
        {
            return;
        }
        getAnchorChild("PrepareButton").SetActive(true);
        GameObject time = getAnchorChild("PrepareLeaveTime");
        time.SetActive(true);
        PrepareLeaveTime leaveTime = time.GetComponent<PrepareLeaveTime>();
        // a countdown shown before counts again; a new one starts in its Start
        if (leaveTime == s_LeaveTime)
        {
            leaveTime.BeginCount();
        }
        s_LeaveTime = leaveTime;
    }

    /// <summary>
    /// Gets ready at once when the player has chosen to start automatically.
    /// </summary>
    public static void autoStart()
    {
        if (GameMain.IsAutoStart)
        {
            PrepareAction();
        }
    }

    /// <summary>
    /// The ready button: tells the server the player is ready.
    /// </summary>
    public static void PrepareAction()
    {
        UserInfo self = GamingData.CardPlayers[(int)GamingData.CurrentIdx];
        if (self.prepared)
        {
            return;
        }
        self.prepared = true;
        getAnchorChild("PrepareButton").SetActive(false);
        getAnchorChild("PrepareLeaveTime").SetActive(false);

        MsgUserReady msg = new MsgUserReady();
        msg.Idx = GamingData.CurrentIdx;
        MaJiangGameModule.Instance.SendMsg(msg);
        showPreparedHint();
    }

    /// <summary>
    /// The hand has begun: nothing of the getting ready stays on the table.
    /// </summary>
    public static void completePrepare()
    {
        getAnchorChild("PrepareButton").SetActive(false);
        getAnchorChild("PrepareLeaveTime").SetActive(false);
        hidePreparedHint();
    }

    public static void showPreparedHint()
    {
        for (int i = 0; i < 4; i++)
        {
            UserInfo user = GamingData.CardPlayers[i];
            getMark(i).SetActive(user != null && !user.leave && user.prepared);
        }
    }

    public static void hidePreparedHint()
    {
        for (int i = 0; i < 4; i++)
        {
            HideOnePreparedHint(i);
        }
    }

    public static void HideOnePreparedHint(int seat)
    {
        getMark(seat).SetActive(false);
    }

    private static GameObject getMark(int seat)
    {
        return UserHeaderUtil.getHeader(UserHeaderUtil.UserHeaderPositionType.waiting, seat).Find("prepared").gameObject;
    }

    private static GameObject getAnchorChild(string name)
    {
        return UICamera.mainCamera.transform.Find("Anchor").Find(name).gameObject;
    }
}
