/*
 * Shows a countdown box tied to play time and lets the player claim its prize once the countdown
 * reaches zero. HandleMsgs receives hall messages through the RewardsModule handler chain. A
 * game-begin response starts the local TimeCountDown, a wealth-box response resynchronises the
 * remaining time or switches the box to Open, and a fetch response closes the box again.
 * RequestAdjustCountTime is the one way this component asks the server for a fresh time, and a
 * coroutine started on the first Update refreshes the label every second. OnBoxClick advances
 * m_BoxState through Waiting, Open and Fetching, and any server time at or above BOX_MAX_TIME
 * destroys the whole object.
 */
using UnityEngine;
using System;
using Eldeto.Common;
using System.Collections;

public class RewardsGameTimeHandler : MonoBehaviour
{
    public RewardsModule Module;
    public UISprite BoxSprite;
    public UISprite AnimSprite;
    public UILabel TimeLabel;

    /// <summary>
    /// Latest wealth-box response. OnBoxClick copies its ids into the fetch request, and the
    /// fetch-success tip reads its prize amount. The Open state is only entered right after this
    /// field is assigned.
    /// </summary>
    private WPServer_WealthBoxResp m_BoxResp;
    /// <summary>
    /// Prize amount from the latest wealth-box response, which BeginBoxCount resets to 0.
    /// OnBoxClick treats 0 or less as "not known yet" and asks the server again instead of showing
    /// the wait tip.
    /// </summary>
    private int m_PrizeNum;

    /// <summary>
    /// None ignores clicks, Waiting shows wait tips, Open sends a fetch, and Fetching ignores
    /// clicks until a later response changes the state.
    /// </summary>
    private BoxState m_BoxState = BoxState.None;
    /// <summary>
    /// Both the game-begin and the wealth-box branches compare against this value and call
    /// HandleComplete, which removes the whole component.
    /// </summary>
    private const int BOX_MAX_TIME = 990000;// 的确是前台时间大于这个时间才会隐藏倒计时框  
    /// <summary>
    /// Computes the remaining time from the wall clock, and each server value restarts it, so local
    /// drift is corrected whenever the server answers.
    /// </summary>
    private TimeCountDown m_TimeCounter = new TimeCountDown();
    /// <summary>
    /// Set when a click needs the server's time first. The next positive wealth-box response shows
    /// the wait tip and clears the flag.
    /// </summary>
    private bool m_HasClickBox;

    private const string BOX_SPRITE_OPEN = "game_time_box_open";
    private const string BOX_SPRITE_CLOSE = "game_time_box_close";

    /// <summary>
    /// True from the main game-begin message (or a reconnect) until game end. While it is false,
    /// wealth-box responses and Waiting clicks change nothing.
    /// </summary>
    private bool m_IsGaming;

    /// <summary>
    /// Remaining seconds at the last adjustment; IsNeedAutoReqCountTime measures elapsed time
    /// against this baseline.
    /// </summary>
    private int m_LastAdjustSeconds;
    /// <summary>
    /// Static, so the server and room survive when this object is destroyed and created again;
    /// every time request sends them.
    /// </summary>
    private static int RoomId;
    private static uint ServerId = 0;

    /// <summary>
    /// Hides the box, label and animation, and registers for messages before any can arrive, so
    /// nothing shows until the server sends a time.
    /// </summary>
    private void Awake()
    {
        SetBoxAnimDisplay(false);
        SetDisplay(false, false);
        Module.RegisterMsgHandler(HandleMsgs);
    }

    // Use this for initialization
    private void Start()
    {
    }

    private bool m_IsInited;
    private bool m_IsFirstJu = true;
    // Update is called once per frame
    private void Update()
    {
        // Runs once, on the first frame. On a reconnect it takes the server and room from the
        // hall's self info only when both are positive, otherwise it keeps the static values left
        // by an earlier instance. It then marks the game as running and asks for the box time;
        // OnDestroy clears the reconnect flag.
        if (!m_IsInited)
        {
            m_IsInited = true;
            if (HallLogic.IsCutUserReturn)
            {
                if (HallLogic.m_selfinfo.dwServerID > 0 && HallLogic.curr_roomid > 0)
                {
                    ServerId = HallLogic.m_selfinfo.dwServerID;
                    RoomId = HallLogic.curr_roomid;

                }
                Module.Log("----RewardsGameTimeHandler--CutUserReturn--serverid=" + ServerId + "--roomid=" + RoomId);

                m_IsGaming = true;
                RequestAdjustCountTime();
            }

            // The coroutine loops while m_IsHandling is true, and HandleComplete clears the flag
            // to stop it.
            m_IsHandling = true;
            StartCoroutine(RefreshCountDownTime());
        }
    }

    /// <summary>
    /// Returns false only for messages outside the hall main id. Every hall sub-id returns true,
    /// including ones this method does not process.
    /// </summary>
    public bool HandleMsgs(MsgItem item)
    {
        if (item.idMain != Pub.MAIN_CLT2HALL)
        {
            return false;
        }

        if (item.idSub == 162)
        {
            Module.Log("---RewardsGameTimeHandler---HandleMsgs---WPServer_GameBegin_Resp");
            var msg = (WPServer_GameBegin_Resp)item.msg;

            // A time at or above the cap removes the handler instead of showing a box.
            if (msg.iTimeLeft >= BOX_MAX_TIME)
            {
                //隐藏宝箱,解决点击宝箱开始游戏时没隐藏问题
                HandleComplete();
                return true;
            }

            ServerId = msg.dwServerID;
            RoomId = msg.wRoomID;
            BeginBoxCount(msg);
            // With a zero time the counter starts at 0 and the label shows 00:00, so the real
            // value is requested at once.
            if (msg.iTimeLeft == 0)
            {
                RequestAdjustCountTime();
            }
        }
        else if (item.idSub == 164)//WPServer_WealthBoxResp
        {
            var resp = (WPServer_WealthBoxResp)item.msg;
            Module.Log("---RewardsGameTimeHandler---WPServer_WealthBoxResp--iTimeRemain=" + resp.iTimeRemain + "---PrizeNum=" + resp.iPriseNum);
            // Stored before the early returns below, so a later fetch always uses the newest ids
            // even when this response is otherwise ignored.
            m_BoxResp = resp;
            m_PrizeNum = resp.iPriseNum;
            if (resp.iTimeRemain >= BOX_MAX_TIME)
            {
                HandleComplete();
                return true;
            }

            if (!m_IsGaming)
            {
                Module.Log("---RewardsGameTimeHandler-----m_IsGaming = false--not handle this WPServer_WealthBoxResp--");
                return true;
            }
            // When no countdown runs yet, the RespTimeData object kept by the last game-begin
            // start is reused with its time overwritten. BeginBoxCount therefore also records the
            // adjustment baseline.
            if (!m_TimeCounter.IsCount)
            {
                m_TimeCounter.RespTimeData.iTimeLeft = resp.iTimeRemain;
                Module.Log("-----First to BeginBoxCount-----iTimeRemain=" + resp.iTimeRemain + "---RespTimeData.iTimeLeft=" + m_TimeCounter.RespTimeData.iTimeLeft);

                BeginBoxCount(m_TimeCounter.RespTimeData);
            }
            // A positive remaining time means Waiting, with the label and counter restarted from
            // the server value. Zero or less means Open: the open sprite, a stopped counter, 00:00
            // and the animation.
            if (resp.iTimeRemain > 0)
            {
                m_BoxState = BoxState.Waiting;
                SetDisplay(true, true);
                SetLabelLeftTime(resp.iTimeRemain);
                m_TimeCounter.Begin(resp.iTimeRemain);
                if (m_HasClickBox)//if pop a wait tip---and show countdown anim
                {
                    ShowWaitTip(resp.iTimeRemain, resp.iPriseNum);
                    m_HasClickBox = false;
                }
            }
            else
            {
                m_BoxState = BoxState.Open;
                BoxSprite.spriteName = BOX_SPRITE_OPEN;

                m_TimeCounter.End();
                SetLabelLeftTime(0);
                SetBoxAnimDisplay(true);
            }
        }
        else if (item.idSub == 166)//WPServer_FetchPrise
        {
            var msg = (WPServer_FetchPriseResp)item.msg;
            Module.Log("--RewardsGameTimeHandler.cs--WPServer_FetchPriseResp---iResult=" + msg.iResult + "---iPriseType=" + msg.iPriseType + "--iPriseNum=" + msg.iPriseNum);

            // On success the tip shows the amount from the stored wealth-box response. On failure
            // a dialog shows the result code, and its callback asks for the time again.
            if (msg.iResult == 0)
            {
                ShowHasGetTip(m_BoxResp.iPriseNum);
            }
            else
            {
                Dialog.Show(RewardsModule.GetLanguageText("draw_prize_failed") + "(" + msg.iResult + ")", FetchErrorCallBack, true);
            }
            // Whatever the result, the box returns to the closed None state, stays visible and
            // hides its label.
            SetBoxAnimDisplay(false);
            m_BoxState = BoxState.None;
            BoxSprite.spriteName = BOX_SPRITE_CLOSE;
            SetDisplay(true, false);

            Module.Log("----fetch success---is_gaming=" + m_IsGaming);
            if (m_IsGaming)
            {
                RequestAdjustCountTime();
            }
        }
        else if (item.idSub == 94)
        {
            var msg = (WP_WPServe_UserComeInRoomEX)item.msg;
            // Only the local user's room entry resets the box. It stays hidden until a new time
            // arrives.
            if (msg._userID == HallLogic.m_selfinfo.dwUserID)
            {
                RoomId = msg.roomID;
                Module.Log("RewardsGameTimeHandler--WP_WPServe_UserComeInRoomEX--RoomId=" + msg.roomID);
                m_TimeCounter.End();
                m_BoxState = BoxState.None;
                SetDisplay(false, false);
            }
        }
        else if (item.idSub == 84)//main game begin msg
        {
            Module.Log("RewardsGameTimeHandler--GameBegin");
            m_IsGaming = true;
            // The first game only clears m_IsFirstJu; each later game begin asks for the box time.
            if (!m_IsFirstJu)
            {
                RequestAdjustCountTime();
            }
            m_IsFirstJu = false;

        }
        else if (item.idSub == 85)//main game end msg
        {
            // The counter stops but the display stays; the refresh loop stops updating the label
            // until a new count begins.
            Module.Log("RewardsGameTimeHandler--GameEnd");
            m_IsGaming = false;
            m_TimeCounter.End();
        }

        return true;
    }

    private bool m_IsHandling = true;


    /// <summary>
    /// Starts counting from game-begin data. The prize reset makes a Waiting click query the
    /// server, and the starting seconds become the baseline for automatic requests.
    /// </summary>
    private void BeginBoxCount(WPServer_GameBegin_Resp msg)
    {
        Module.Log(string.Format("BeginBoxCount---dwServerID={0}; roomid={1}; iTimeLeft={2}",
                                 msg.dwServerID, msg.wRoomID, msg.iTimeLeft));

        m_BoxState = BoxState.Waiting;
        m_PrizeNum = 0;
        m_TimeCounter.Begin(msg);
        BoxSprite.spriteName = BOX_SPRITE_CLOSE;

        int leftSeconds = m_TimeCounter.LeftSeconds;
        SetLabelLeftTime(leftSeconds);
        SetDisplay(true, true);

        m_LastAdjustSeconds = leftSeconds;
    }

    /// <summary>
    /// The order matters: the loop flag and counter stop first, then unregistering keeps the module
    /// from calling into the destroyed object.
    /// </summary>
    private void HandleComplete()
    {
        m_IsHandling = false;
        m_TimeCounter.End();
        Module.UnRegisterMsgHandler(HandleMsgs);
        Destroy(gameObject);
    }

    /// <summary>
    /// Whichever button is pressed, the time is requested again.
    /// </summary>
    private void FetchErrorCallBack(bool isOk)
    {
        RequestAdjustCountTime();
    }

    private void SetBoxAnimDisplay(bool isShow)
    {
        if (AnimSprite.gameObject.activeSelf != isShow)
        {
            AnimSprite.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Clicks are ignored in None and Fetching. Waiting shows or fetches the wait time, and Open
    /// sends the claim.
    /// </summary>
    public void OnBoxClick()
    {
        Module.Log("----OnBoxClick----" + m_BoxState);
        if (m_BoxState == BoxState.None)
        {
            return;
        }

        if (m_BoxState == BoxState.Waiting)
        {
            if (!m_IsGaming)
            {
                Module.Log("----OnBoxClick----m_IsGaming=false");
                return;
            }
            // No known prize means the server data is not current. The click is remembered so the
            // wait tip appears once the response arrives.
            if (m_PrizeNum <= 0)
            {
                //has open box or use yuebao--it's not open box
                m_HasClickBox = true;
                RequestAdjustCountTime();
            }
            else if (m_TimeCounter.IsCount)//show tip--wait how many minutes
            {
                int leftSeconds = m_TimeCounter.LeftSeconds;
                // Under 5 seconds the local count may already be past zero, so the server is asked
                // instead of showing a near-zero wait.
                if (leftSeconds < 5)//err time maybe over
                {
                    m_HasClickBox = true;
                    RequestAdjustCountTime();
                }
                else
                {
                    ShowWaitTip(leftSeconds, m_PrizeNum);
                }
            }

            return;
        }

        if (m_BoxState == BoxState.Open)
        {
            // Switching to Fetching before sending makes a second click during the round trip do
            // nothing.
            m_BoxState = BoxState.Fetching;
            var fetchMsg = new WPServer_FetchPrise();
            fetchMsg.dwUserID = m_BoxResp.dwUserID;
            fetchMsg.lAskID = m_BoxResp.lAskID;
            fetchMsg.iCategory = m_BoxResp.iCategory;
            fetchMsg.iPriseType = m_BoxResp.iPriseType;
            fetchMsg.iPriseNum = m_BoxResp.iPriseNum;
            Module.Log(string.Format("Send FetchPrise msg--lAskID={0}; iCategory={1}; iPriseNum={2}", fetchMsg.lAskID, fetchMsg.iCategory, fetchMsg.iPriseNum));
            Module.SendMsg(fetchMsg);

            // Starts a 3-second timeout check for the fetch response.
            StartCoroutine(WaitFetchJudgeOverTime());
            return;
        }

        if (m_BoxState == BoxState.Fetching)
        {
            Module.Log("----RewardsGameTimeHandler---has send fetch prize request---not do any thing---");
            return;
        }
    }

    private void OnBoxPress()
    {
        BoxSprite.spriteName = "game_time_box_press";
    }

    /// <summary>
    /// Restores the sprite that matches the current state after the pressed look.
    /// </summary>
    private void OnBoxRelease()
    {
        if (m_BoxState == BoxState.Open)
        {
            BoxSprite.spriteName = BOX_SPRITE_OPEN;
        }
        else
        {
            BoxSprite.spriteName = BOX_SPRITE_CLOSE;
        }
    }

    /// <summary>
    /// If the state is still Fetching after 3 seconds, a timeout dialog appears and its callback
    /// asks for the time again. The state stays Fetching until a later response changes it.
    /// </summary>
    private IEnumerator WaitFetchJudgeOverTime()
    {
        yield return new WaitForSeconds(3.0f);

        if (m_BoxState == BoxState.Fetching)
        {
            Dialog.Show(RewardsModule.GetLanguageText("fetch_prize_over_time"), FetchErrorCallBack, true);
        }
        yield return null;
    }

    /// <summary>
    /// Splits the seconds into hours, minutes and seconds, and fills the template's placeholders. A
    /// zero part is removed together with the unit character after its placeholder. Example: 3725
    /// gives 1 hour, remainder 125, 2 minutes and 5 seconds; 120 removes the hours and seconds
    /// parts. A non-positive input shows nothing.
    /// </summary>
    private void ShowWaitTip(int leftSeconds, int prizeNum)
    {
        if (leftSeconds <= 0)
        {
            return;
        }

        string tip = RewardsModule.GetLanguageText("rewards_game_time_wait");
        int hours = leftSeconds / (60 * 60);
        if (hours > 0)
        {
            tip = tip.Replace("{hours}", hours.ToString());
            leftSeconds -= hours * 60 * 60;
        }
        else
        {
            tip = tip.Replace("{hours}时", string.Empty);
        }

        int minutes = leftSeconds / 60;
        if (minutes > 0)
        {
            tip = tip.Replace("{minutes}", minutes.ToString());
            leftSeconds -= minutes * 60;
        }
        else
        {
            tip = tip.Replace("{minutes}分", string.Empty);
        }

        if (leftSeconds > 0)
        {
            tip = tip.Replace("{seconds}", leftSeconds.ToString());
        }
        else
        {
            tip = tip.Replace("{seconds}秒", string.Empty);
        }

        tip = tip.Replace("{prizenum}", prizeNum.ToString());

        ShowTopTip(tip);
    }

    private void ShowHasGetTip(int prizeNum)
    {
        string tip = RewardsModule.GetLanguageText("rewards_game_time_get");
        tip = tip.Replace("{prizenum}", prizeNum.ToString());
        ShowTopTip(tip);
    }

    private void ShowTopTip(string txt)
    {
        Module.ShowTopPopText(txt);
    }

    /// <summary>
    /// The room and game ids are narrowed to ushort. The answer arrives as the wealth-box response
    /// handled above.
    /// </summary>
    private void RequestAdjustCountTime()
    {
        var msg = new WPServer_ClickWealthBox();
        msg.dwServerID = ServerId;
        msg.wRoomID = (ushort)RoomId;
        msg.dwUserID = RewardsModule.LoginUserId;
        msg.wGameID = (ushort)RewardsModule.GameId;
        Module.Log("-----RequestAdjustCountTime()---dwServerID=" + msg.dwServerID + "--dwUserID=" + msg.dwUserID + "--wGameID=" + msg.wGameID + "--wRoomID=" + msg.wRoomID);
        Module.SendMsg(msg);
    }

    /// <summary>
    /// Ticks once a second until HandleComplete and touches the label only while the counter runs.
    /// </summary>
    private IEnumerator RefreshCountDownTime()
    {
        while (m_IsHandling)
        {
            if (m_TimeCounter.IsCount)
            {
                int seconds = m_TimeCounter.LeftSeconds;
                SetLabelLeftTime(seconds);

                if (m_TimeCounter.IsNeedAutoReqCountTime(m_LastAdjustSeconds, seconds))
                {
                    // Moves the baseline to now, so the next check measures from this request.
                    m_LastAdjustSeconds = seconds;
                    RequestAdjustCountTime();
                }
            }
            yield return new WaitForSeconds(1);
        }
        yield break;
    }

    /// <summary>
    /// Negative values show as 00:00, and hours are split off only when minutes exceed 60. Example:
    /// 3725 seconds gives 62:05, then hours 1 and minutes 2, so "01:02:05". 3600 seconds stays
    /// "60:00".
    /// </summary>
    private void SetLabelLeftTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }

        int hours = 0;
        int minutes = seconds / 60;
        seconds %= 60;

        if (minutes > 60)
        {
            hours = minutes / 60;
            minutes = minutes % 60;
        }

        TimeLabel.text = minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');

        if (hours > 0)
        {
            TimeLabel.text = hours.ToString().PadLeft(2, '0') + ":" + TimeLabel.text;
        }
    }

    /// <summary>
    /// Toggles each object only when its state differs. Hiding the box also hides the animation.
    /// </summary>
    private void SetDisplay(bool isBoxShow, bool isTimeShow)
    {
        if (isBoxShow != BoxSprite.gameObject.activeSelf)
        {
            BoxSprite.gameObject.SetActive(isBoxShow);
        }

        if (isTimeShow != TimeLabel.gameObject.activeSelf)
        {
            TimeLabel.gameObject.SetActive(isTimeShow);
        }

        if (!isBoxShow)
        {
            SetBoxAnimDisplay(false);
        }
    }

    private enum BoxState
    {
        None = 0,
        Waiting = 1,
        Open = 2,
        Fetching = 3,
    }

    /// <summary>
    /// No timer runs: LeftSeconds is computed on each read and can go negative. IsCount stays true
    /// until End is called.
    /// </summary>
    private class TimeCountDown
    {
        public WPServer_GameBegin_Resp RespTimeData;

        private DateTime m_BeginTime;
        private bool m_IsCount;
        private int m_BeginLeftSeconds;

        public bool IsCount
        {
            get
            {
                return m_IsCount;
            }
        }

        /// <summary>
        /// Example: begun with 100 and read 30.7 seconds later gives 69.3, truncated to 69.
        /// </summary>
        public int LeftSeconds
        {
            get
            {
                TimeSpan timeSpan = DateTime.Now - m_BeginTime;
                return (int)(m_BeginLeftSeconds - timeSpan.TotalSeconds);
            }
        }


        /// <summary>
        /// Keeps the game-begin message so the wealth-box branch can reuse it later.
        /// </summary>
        public void Begin(WPServer_GameBegin_Resp timeData)
        {
            RespTimeData = timeData;
            Begin(timeData.iTimeLeft);
        }

        public void Begin(int leftSeconds)
        {
            m_IsCount = true;
            m_BeginTime = DateTime.Now;
            m_BeginLeftSeconds = leftSeconds;
        }

        public void End()
        {
            m_IsCount = false;
        }

        /// <summary>
        /// Returns true at or below zero, and false while more than 60 seconds remain. Within the
        /// last minute it returns true when over 60 seconds have passed since the baseline, or at
        /// exactly 10 or 5 seconds if over 2 have passed. Example: baseline 300, now 60, so 240
        /// have passed and the result is true. Once the baseline is 0, every tick returns true
        /// until a response stops the counter.
        /// </summary>
        public bool IsNeedAutoReqCountTime(int lastSeconds, int leftSeconds)
        {
            if (lastSeconds <= 0 || leftSeconds <= 0)
            {
                return true;
            }

            if (leftSeconds > 60)
            {
                return false;
            }

            int usedTime = lastSeconds - leftSeconds;

            if (usedTime > 60)
            {
                return true;
            }

            if (usedTime > 2)
            {
                if (leftSeconds == 10 || leftSeconds == 5)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Clears the reconnect flag so a later instance does not treat its first frame as a reconnect.
    /// </summary>
    private void OnDestroy()
    {
        HallLogic.IsCutUserReturn = false;
    }
}
