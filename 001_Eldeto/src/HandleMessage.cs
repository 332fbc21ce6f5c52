/*
 * Routes hall and UI network messages to game-flow actions. Start finds the CommModule on the
 * object named "Camera", stores it in the static common field and registers UIhandleMessage as its
 * UI message handler, so every later step depends on that field being set. The handler branches on
 * idMain and idSub, casts item.msg to the payload type for that sub-id, and drives seat finding,
 * scene loading, error dialogs and the offline re-entry flag GameMain.IsOfflineReIn. Every item is
 * also passed to TaskUtil, and the handler returns true for all messages.
 */
using System;
using System.Collections;
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using UnityEngine;

public class HandleMessage : MonoBehaviour {
    public static CommModule common;

    /// <summary>
    /// Start must run before any message arrives. If no object is named Camera, GameObject.Find
    /// returns null and the GetComponent call throws.
    /// </summary>
    private void Start()
    {
        //获取common
        common = GameObject.Find("Camera").GetComponent<CommModule>();
        common.RegUiMsgHandler(new UiMsgHandler(this.UIhandleMessage));
    }

    void Update()
    {

    }
    /// <summary>
    /// Each cast below assumes the fixed payload type for its idSub, and a different runtime type
    /// throws InvalidCastException. The two idMain checks are separate ifs, not an else-if chain.
    /// </summary>
    private bool UIhandleMessage(MsgItem item)
    {
        if (item.idMain == Pub.MAIN_CLT2HALL)
        {
            if (item.idSub == Pub.SUB_WPSERVER_HALLLOGIN_RET)
            {
                WPServer_HallLogin_Ret retMsg = (WPServer_HallLogin_Ret)item.msg;
                if (retMsg.iRes == 0)
                {
                    // After a successful login a seat search starts only for a fresh entry. When
                    // IsOfflineReIn was set by the UserData22 branch, meaning the user still holds
                    // a room and station, no new seat is sought.
                    if (GameMain.IsOfflineReIn == false)
                    {
                        common.FindSeat();          //开始找座位
                    }

                }
                else
                {
                    // A nonzero iRes is a failure: the server's text is logged, then leftGame
                    // sends room-left and shows that text.
                    string failStr = retMsg.FailInfo;
                    DebugManager.Log(failStr);
                    leftGame(failStr);
                }

            }
            else if (item.idSub == 0x27)
            {
            }
            else if (item.idSub == 92)            //找到座位
            {
                WP_WPServerFindSeatRes ret = (WP_WPServerFindSeatRes)item.msg;
                DebugManager.Log(" hallUIhandleMessage WP_MSG_ID_HALL_FINDSEAT_RES find room id: "
                    + ret.byRoomID + "-----find station: " + ret.byRoomStation);
                // The room and station are stored even when they are zero, so ChangeDesk always
                // reflects the last reply.
                ChangeDesk.LastRoomId = ret.byRoomID;
                ChangeDesk.LastRoomStation = ret.byRoomStation;

                // A zero in either field means there is no usable seat. For example, room 12 with
                // station 0 still leaves the game.
                if (ret.byRoomID == 0 || ret.byRoomStation == 0)
                {
                    //离开游戏
                    leftGame(GameMain.Get("canNotFindSeat"));
                }

            }
            else if (item.idSub == 93)            //桌子用户
            {
                DebugManager.Log("hallUIhandleMessage WP_MSG_ID_HALL_TABLEUSER_EX table user:" + HallLogic.table_users.Count);

            }
            else if (item.idSub == 94)            //用户进入房间
            {
                WP_WPServe_UserComeInRoomEX msg = (WP_WPServe_UserComeInRoomEX)item.msg;
                DebugManager.Log(" hallUIhandleMessage WP_MSG_ID_HALL_USERCOMEINROOM_EX ret._userID " +
                    msg._userID + " HallLogic.m_selfinfo.dwUserID " + HallLogic.m_selfinfo.dwUserID +
                    "; money=" + msg.Money);

                // Room-entry messages arrive for other users too. Only the one whose id matches
                // the local user loads the game scene.
                if (msg._userID == HallLogic.m_selfinfo.dwUserID)
                {
                    DebugManager.Log(" LoadGameScene ");
                    ClickRoom.LoadGameScene();
                }
            }
            else if (item.idSub == 0x3D)            //房间进入失败
            {
                // Failure paths clear IsOfflineReIn, so the next successful login goes back to
                // calling FindSeat.
                GameMain.IsOfflineReIn = false;
                print("come in room failed");
                leftGame(GameMain.Get("roomFail1"));
            }
            else if (item.idSub == Pub.SUB_WPSERVER_HINT_MSG)            //错误提示
            {
                WP_WPServer_Hint_Msg msg = (WP_WPServer_Hint_Msg)item.msg;
                string hintStr = msg.HintString;
                GameMain.IsOfflineReIn = false;
                ClickRoom.showeComeInRoomError(hintStr);
            }
            else if (item.idSub == Pub.SUB_WPSERVER_HINT_MSG_EX)            //错误提示带钱数
            {
                WP_WPServer_Hint_Msg_Ex msg = (WP_WPServer_Hint_Msg_Ex)item.msg;
                string hintStr = msg.HintString;
                GameMain.IsOfflineReIn = false;
                ClickRoom.showeComeInRoomError(hintStr);
            }
            else if (item.idSub == 0x33)       //续局后用户被踢消息
            {
                WP_WPServe_CutUser_Return msg = (WP_WPServe_CutUser_Return)item.msg;
                OfflineReComeIn.HandleCutUserReturnMsg(msg);
            }
            else if (item.idSub == Pub.SUB_WPSERVER_HAL_SERVER_INFO_21)     //房间钱数信息
            {
                WPServer_Hal_ServerInfo21 ret = (WPServer_Hal_ServerInfo21)item.msg;
                ClickRoom.showRoomFeeRule(ret);
            }
            else if (item.idSub == 0x43)     //进入房间失败
            {
                DebugManager.Log(" hall message WpMsgs.WP_MSG_ID_HALL_COMEINROOM_FAIL21");
                WPServer_ComeInRoomFail21 msg = (WPServer_ComeInRoomFail21)item.msg;

                leftGame(GameMain.Get("roomFail2"));
                if (msg.bShowChargeDialog > 0)
                {
                }
            }
            else if (item.idSub == 0x2F)     //用户继续游戏响应
            {
                WP_WPServe_User_CutGameServer_Ret gObj = (WP_WPServe_User_CutGameServer_Ret)item.msg;
                // When byRes is 0, the re-entry flag and GAME_SERVER_ID are both cleared. This
                // stops RootPanel.Start from automatically entering that server again.
                if (gObj.byRes == 0)
                {
                    GameMain.IsOfflineReIn = false;
                    GameMain.GAME_SERVER_ID = 0;
                    ClickRoom.StopAnimationOnly();
                }
            }
            else if (item.idSub == Pub.SUB_BANK_SERVER_CUT)     //中断
            {
                DebugManager.Log(" HandleMessage  WpMsgs.WP_MSG_ID_SERVER_CUT");
                ClickRoom.showeComeInRoomError(GameMain.Get("netReLogin"), ClickRoom.reLogin, false);
            }
            else if (item.idSub == Pub.SUB_WPSERVER_HAL_USERDATA_22)//WPServer_Hall_UserData22
            {
                // This payload is a Hashtable keyed by user id. Only the local user's node is
                // read, and a missing key is ignored.
                Hashtable messageHash = (Hashtable)item.msg;
                if (messageHash.ContainsKey(HallLogic.m_selfinfo.dwUserID))
                {
                    WPServer_Hall_UserData22_Node minfo = (WPServer_Hall_UserData22_Node)messageHash[HallLogic.m_selfinfo.dwUserID];
                    DebugManager.Log("--WPServer_Hall_UserData22_Node--; roomId=" + minfo.roomID + "; roomStation=" + minfo.roomStation);
                    // A positive room and station mean the user is still seated, so the flag makes
                    // the next login skip FindSeat. Otherwise, a remembered GAME_SERVER_ID is
                    // released by sending room-left.
                    if (minfo.roomID > 0 && minfo.roomStation > 0)
                    {
                        //用户处于游戏中
                        GameMain.IsOfflineReIn = true;
                    }
                    else
                    {
                        if (GameMain.GAME_SERVER_ID > 0)
                        {
                            common.SendRoomLeft();
                        }
                    }
                }
            }
            else if (item.idSub == 114)     //MSG_WP_MSG_ID_SERVER_NOTIFY
            {
                MessageUtil.HandleServerNotifyMsg((WPServer_Message)item.msg);



            }
            else if (item.idSub == 132)     //See Net Message
            {
                WPServer_Resp_GameUser_Num msg = (WPServer_Resp_GameUser_Num)item.msg;
                // The cached count is updated before OnlineNum is read, so the label shows the new
                // value plus the base of 1000. Because the timer was just reset, this read does
                // not start another request.
                OnlineNumHelper.HandleNumResponseMsg(msg);
                RootPanel.setPlayUser(OnlineNumHelper.OnlineNum);
            }
            else if (item.idSub == MainMessageCode.GAME_PLAY_TIP_TIME)     //See Net Message
            {
                MaJiangGameModule.Instance.HandlePrepareTimeMsg((WPServer_Hal_PropertyEX)item.msg);
            }
            else if (item.idSub == 79)
            {
            }
        }

        if (item.idMain == Pub.MAIN_UI_MSG)
        {
            if (item.idSub == Pub.SUB_UI_HEART_MISSED)
            {
                SCMDisconnectOrHeartMissed v = (SCMDisconnectOrHeartMissed)item.msg;
                // Only a heartbeat report flagged as an error opens the offline dialog, which
                // receives ClickRoom.reLogin as its callback.
                if (v.IsError)
                {
                    ClickRoom.showeComeInRoomError(GameMain.Get("offLine"), ClickRoom.reLogin, false);
                }
            }
        }

        // This runs after whichever branch above handled the item, so TaskUtil sees every message
        // regardless of its ids.
        TaskUtil.HandleTaskMsgs(item);

        return true;
    }
    /// <summary>
    /// Sends room-left first, then shows str in the same error dialog used by the hint branches.
    /// </summary>
    private void leftGame(string str)
    {
        common.SendRoomLeft();
        ClickRoom.showeComeInRoomError(str);
    }
}
