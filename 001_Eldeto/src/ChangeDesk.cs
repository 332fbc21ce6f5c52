/*
 * Drives the change-table button. A click asks the server for a new seat, and HandleMsg walks the
 * replies through leaving the current room, entering the new one and resetting game data.
 * m_IsDoing marks a change in progress, and Update turns it into a failure dialog after 10
 * seconds. Failure dialogs send the player back to the hall. The static s_LastChangeTime enforces
 * a 2 second gap between changes and outlives the instance. The static LastRoomId and
 * LastRoomStation hold the room and station last reported by the server, which later requests send
 * back.
 */
using System.Collections;
using Eldeto.Common;
using UnityEngine;

public class ChangeDesk : MonoBehaviour
{
    private const string SPRITE_NAME_NORMAL = "change_desk";
    private const string SPRITE_NAME_PRESS = "change_desk_press";
    /// <summary>
    /// Seconds a change may stay in progress before Update reports failure.
    /// </summary>
    private const int MAX_WAIT_SECONDS = 10;

    /// <summary>
    /// Minimum seconds between two change attempts, measured from s_LastChangeTime.
    /// </summary>
    private const float MIN_SPAN_SECONDS= 2.0f;

    private UIImageButton ImgBtn;

    public static byte LastRoomId;
    public static byte LastRoomStation;


    private float m_BeginTime;
    private static float s_LastChangeTime;
    private bool m_IsDoing;

    /// <summary>
    /// Set to the latest instance in Awake. HandleTableUserExMsg reads it to tell whether a change
    /// is running.
    /// </summary>
    public static ChangeDesk CurrentInstance = null;
    public bool IsDoing
    {
        get { return m_IsDoing; }
    }

    // Use this for initialization
    void Awake()
    {
        CurrentInstance = this;
        m_IsDoing = false;
        ImgBtn = gameObject.GetComponent<UIImageButton>();
        // s_LastChangeTime is static, so a button created within 2 seconds of the last click
        // starts disabled until Update re-enables it.
        if (s_LastChangeTime > 0 && Time.time - s_LastChangeTime < MIN_SPAN_SECONDS)
        {
            ChangeButtonStatus(false);
        }
    }

    void Start()
    {
        DebugManager.Log("----ChangeDesk---Start---LastRoomId=" + LastRoomId + "---LastRoomStation=" + LastRoomStation);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsDoing)
        {
            // For example, a click at time 5 that is still waiting at 15.1 fails here. m_IsDoing
            // is cleared first so the dialog is shown only once.
            if (Time.time - m_BeginTime > MAX_WAIT_SECONDS)//不能换桌
            {
                DebugManager.Log("----Change Desk---over time----dialog");
                m_IsDoing = false;
                Dialog.Show(GameMain.Get("change_desk_failed"), ChangeFailed);
            }
        }
        else if(s_LastChangeTime > 0  && Time.time - s_LastChangeTime > MIN_SPAN_SECONDS)//复位LastChangeTime以便允许玩家点击
        {
            // Resetting the stamp to 0 makes this branch run once per change and lets OnClick
            // through again.
            s_LastChangeTime = 0;
            ChangeButtonStatus(true);
        }
    }

    void OnClick()
    {
        // Each guard drops the click silently: too soon after the last change, a change already
        // running, or all players ready.
        if (s_LastChangeTime>0 && Time.time - s_LastChangeTime < MIN_SPAN_SECONDS)
        {
            return;
        }
        if (m_IsDoing)
        {
            return;  
        }
        if (GamingData.IsAllPlayersPrepared())
        {
            return;  //所有玩家都准备好了，游戏即将启动；为换桌做个保护
        }

        DebugManager.Log("----Change Desk----Begin----");
        // The flag and both timestamps are set before the request, so the timeout and the cooldown
        // both start at the click.
        m_IsDoing = true;

        m_BeginTime = Time.time;
        s_LastChangeTime = Time.time;
        ChangeButtonStatus(false);
        FindNewSeat();
    }

    /// <summary>
    /// Disabling also swaps the normal, hover and current sprites to the pressed image.
    /// </summary>
    protected void ChangeButtonStatus(bool canClick)
    {
        if (canClick)
        {
            ImgBtn.normalSprite = SPRITE_NAME_NORMAL;
            ImgBtn.hoverSprite = SPRITE_NAME_NORMAL;
            ImgBtn.target.spriteName = SPRITE_NAME_NORMAL;
            ImgBtn.enabled = true;
        }
        else 
        {
            ImgBtn.normalSprite = SPRITE_NAME_PRESS;
            ImgBtn.hoverSprite = SPRITE_NAME_PRESS;
            ImgBtn.target.spriteName = SPRITE_NAME_PRESS;
            ImgBtn.enabled = false;
        }
    }

    /// <summary>先申请位置</summary>
    protected void FindNewSeat()
    {
        DebugManager.Log("----Change Desk----FindNewSeat----");
        // Step one: the reply arrives in HandleMsg as WP_WPServerFindSeatRes.
        RoomModule.Singleton.FindSeatEx(WP_WPServerFindSeatEx.OP.EM_CHANGE_SEAT, LastRoomId, LastRoomStation);
    }

    /// <summary>离开(第一个：换桌)</summary>
    protected void DoLeft()
    {
        DebugManager.LogToFile("----Change Desk----DoLeft----");
        // Step two, sent only after a seat was granted. HandleMsg then expects
        // WPServer_YouLeftRoom.
        RoomModule.Singleton.SendRoomLeft((byte)WPServer_RoomLeft._TYPE.Normal);
    }

    /// <summary>申请进入</summary>
    protected void DoReComeinRoom()
    {
        DebugManager.Log("----Change Desk----DoReComeinRoom----");
        // Step three, using the room and station stored from the seat reply.
        RoomModule.Singleton.SendComeinRoom(LastRoomId, LastRoomStation);
    }

    /// <summary>换桌失败；退出游戏至大厅；下一局换桌可正常进行了需要设为false</summary>
    protected void ChangeFailed(bool isOk)
    {
        // Dialog callback: whatever the answer, it leaves the game and loads the hall scene.
        m_IsDoing = false;

        MaJiangGameModule.Instance.ExitGame();
        GameMain.LoadAppScenes("hall");
    }
    /// <summary>换桌成功</summary>
    protected void ChangeSuccess()
    {
        // A full table user list at this point is treated as a failure rather than entering the
        // new table.
        if (IsLookOthers()) //成功了竟还有观察者；此时游戏已不可继续 退出
        {
            Debug.Log("----IsLookOthers=true------Change desk failed");
            m_IsDoing = false;
            Dialog.Show(GameMain.Get("change_desk_failed"), ChangeFailed);
            return;
        }

        m_IsDoing = false;
        ChangeButtonStatus(true);
        // Resets shared game data in this order before the game module reinitialises for the new
        // table.
        GamingData.Init();
        GameUtil.clearData();
        Count.CleanAll();
        GameUtil.Init();
        MaJiangGameModule.Instance.ChangeDeskInit();
    }

    #region 消息处理
    /// <summary>
    /// Returns true for each reply it consumed. A come-in message for another user is not consumed
    /// and ends as false.
    /// </summary>
    public bool HandleMsg(object msg)
    {
        DebugManager.Log("-----ChangeDesk---HandleMsg---msg: " + msg.ToString());

        if (msg is WP_WPServerFindSeatRes)     //申请位置
        {
            WP_WPServerFindSeatRes ret = (WP_WPServerFindSeatRes)msg;
            DebugManager.Log("ChangeDesk---WP_WPServerFindSeatRes---room id: " + ret.byRoomID + "----station:" + ret.byRoomStation);
            // A zero room or station means no seat. The change ends here and the button is
            // re-enabled without leaving the room.
            if (ret.byRoomID == 0 || ret.byRoomStation == 0)
            {
                Dialog.Show(GameMain.Get("canNotFindSeat"));
                m_IsDoing = false;
                ChangeButtonStatus(true);
            }
            else
            {
                LastRoomId = ret.byRoomID;
                LastRoomStation = ret.byRoomStation;
                DoLeft();
            }
            return true;
        }
        if (msg is WPServer_YouLeftRoom)        //离开之前的房间
        {
            DebugManager.Log("ChangeDesk----WPServer_YouLeftRoom ");
            // The old table's users are cleared before rejoining, so the list only fills from the
            // new room.
            HallLogic.table_users.Clear();
            DoReComeinRoom();
            return true;
        }
        if (msg is WP_WPServe_UserComeInRoomEX)   //用户进入房间
        {
            WP_WPServe_UserComeInRoomEX ret = (WP_WPServe_UserComeInRoomEX)msg;
            DebugManager.Log("ChangeDesk---WP_MSG_ID_HALL_USERCOMEINROOM_EX ret._userID " + ret._userID + " HallLogic.m_selfinfo.dwUserID " + HallLogic.m_selfinfo.dwUserID);
            if (ret._userID == HallLogic.m_selfinfo.dwUserID)
            {
                DebugManager.Log("ChangeDesk----ChangeSuccess----");
                // curr_station is stored one lower than the server value, so 3 becomes 2, while
                // LastRoomStation keeps the server value.
                HallLogic.curr_station = (byte)(ret.roomStation - 1);
                HallLogic.m_selfinfo.iMoney = ret.Money;
                HallLogic.m_selfinfo.lWin = ret.dwWinNum;
                HallLogic.m_selfinfo.lTotal = ret.dwTotalNum;
                LastRoomId = (byte)ret.roomID;
                LastRoomStation = ret.roomStation;
                ChangeSuccess();
                return true; 
            }
        }
        if (msg is WPServer_ComeInRoomFail)     //无法进入
        {
            DebugManager.Log("ChangeDesk----WPServer_ComeInRoomFail");
            m_IsDoing = false;
            Dialog.Show(GameMain.Get("change_desk_failed"), ChangeFailed);
            return true;
        }
        if (msg is WP_WPServe_User_CutGameServer_Ret)    //进行其它操作被强制离开游戏则提示
        {
            DebugManager.Log("ChangeDesk----WP_WPServe_User_CutGameServer_Ret");
            m_IsDoing = false;
            Dialog.Show(GameMain.Get("change_desk_failed"), ChangeFailed);
            return true;
        }
        return false;
    }

    /// <summary>玩家列表 人数发生变化</summary>
    public static void HandleTableUserExMsg(WP_MSG_ID_TableUSer_EX ret)
    {
        DebugManager.Log("------ChangeDesk.cs----HandleTableUserExMsg----WP_MSG_ID_TableUSer_EX--wUserNum=" + ret.wUserNum);
        // Four or more users shows failure and exits. Fewer users while a change is running does
        // nothing, since the change flow handles it. Otherwise the offline dialog is shown.
        if (ret.wUserNum >=4)//人满了还没换成功 请退出游戏
        {
            Dialog.Show(GameMain.Get("change_desk_failed"), IfLookExitGameScene);
        }
        else if (CurrentInstance != null && CurrentInstance.IsDoing)
        {
        }
        else
        {
            DebugManager.LogErr("------ChangeDesk.cs----HandleTableUserExMsg----WP_MSG_ID_TableUSer_EX--too late--");
            UserHeaderUtil.showOffLineDialog();
        }
    }
    /// <summary>
    /// Dialog callback that exits to the hall whatever the answer.
    /// </summary>
    protected static void IfLookExitGameScene(bool isOk)
    {
        MaJiangGameModule.Instance.ExitGame();
        GameMain.LoadAppScenes("hall");
    }

    public static bool IsLookOthers()
    {
        if (HallLogic.table_users == null)
        {
            return false;
        }
        // Only counts entries. Four or more users are taken as an observer being present, and
        // their ids and nicknames are logged.
        if (HallLogic.table_users.Count >= 4)//使用时机应该是4个人的时候
        {
            ArrayList userList = HallLogic.table_users;
            string str = "----ChangeDesk.cs----IsLookOthers()---HallLogic.table_users.Count=" + HallLogic.table_users.Count;
            foreach (ST_Simple_TableUser_EX item in userList)
            {
                str += "--uid=" + item.userID + "; nickname=" + item.NickName;
            }
            DebugManager.Log(str);
            return true;  //人满却未都已成功 则有观察者
        }
        return false;
    }

    #endregion
}
