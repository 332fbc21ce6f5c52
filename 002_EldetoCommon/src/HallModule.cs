/*
 * Handles the hall side of the client protocol: it sends login, version, room-entry and account
 * requests, and reacts to the server's replies by updating the shared HallLogic state. Incoming
 * messages arrive through HandleMessages, which dispatches on the main and sub ids and returns
 * whether the message stops here or goes on to other handlers. Credentials stored by UserLogin are
 * reused later by SendLoginGS and ReLogin. User fields cached in HallLogic.m_selfinfo by
 * OnMsgUserData feed the game-server login that OnMsgHallServerInfo21 triggers. The room list
 * built by OnMsgServerList is later graded by level in OnMsgServerListEx and looked up by
 * EnterRoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Eldeto.Common;
using UnityEngine;

namespace Eldeto.Common
{
    /// <summary>
    /// 大厅模块
    /// </summary>
    public class HallModule : BaseModule
    {
        // Login_Way标志位
        private const ushort LOGIN_TYPE_VER29 = 0x0001;    // 2.9版兼容方式
        /// <summary>
        /// Each login constant is a single bit, so several can be combined with bitwise OR into one
        /// flags value.
        /// </summary>
        private const ushort LOGIN_TYPE_PASSPOD = 0x0002;
        private const ushort LOGIN_TYPE_MOBILE = 0x0004;
        private const ushort LOGIN_TYPE_ID = 0x0008;
        private const ushort LOGIN_TYPE_MD5 = 0x0010;      // 标志MD5加密 类型 - 1, 不加密 - 0
        private const ushort LOGIN_TYPE_NOLIST = 0x0020;     // 1， 指登陆后需要立刻获取房间信息; 0， 指等用户请求再发送房间列表
        // 64 - visitor
        private const ushort LOGIN_TYPE_VISITOR = 0x0040;
        private const ushort LOGIN_TYPE_CLIENTIP = 0x0080;   // 通过此标志，客户端传入的IP被服务器忽略，服务器只通过连接接收到数据包得到客户端的真实iP

        private const ushort LOGIN_TYPE_ACS_PTID = 0x0100;         /// 指明当前程序为加速前端，
        private const ushort LOGIN_TYPE_ACS_USERID = 0x0200;       /// 指定此参数以后，登录参数中的USERID会被包含到登录协议中，只有加速器允许使用此命令，其他程序使用此字段不会生效.
        private const ushort LOGIN_TYPE_MB_CK_CODE = 0x0400;       /// 指定此参数以后，登录参数中的ck_code会被包含到登录协议中

        private const uint LOGIN_FLAG_MD5_PSW = 0x00000001;   // LOGIN_TYPE_MD5 为 0, 那么 此标志位为 1 表示是已经是 Md5加密 过的 PSW, 0 表示没有
        private const uint LOGIN_FLAG_ACS_AUTHEN = 0x00000002;     /// 是否只进行强制认证后的验证（1只进行验证位，0 为不设此标志位）
        // 是否在大厅查找了不到账号,而需要在账号服务器注册(1. 为需要在账号服务器注册,此标志置位,0则没有该标志, gs 服务器根据这个标志,决定是否鉴权)
        private const uint LOGIN_FLAG_NEED_REGISTER = 0x00000004;

        #region 数据

        /// <summary>
        /// This is the only instance, since the constructor is private. The new modifier hides the
        /// Singleton inherited from BaseModule, so code reaching it through HallModule gets this
        /// object.
        /// </summary>
        public static new readonly HallModule Singleton = new HallModule();

        /// <summary>
        /// Fetched once when the type initializes; some sends in this class go through this packer,
        /// others through this.SendMsg from the base class.
        /// </summary>
        private static SyComPacker packer = SyComPacker.Singleton;

        /// <summary>
        /// Set by UserLogin (the password also by the Password setter) and read again by
        /// SendLoginGS and ReLogin, so they hold the last login's values until the next UserLogin.
        /// </summary>
        private string username = "";
        private string password = "";
        private string bindcode = "";

        public string Password
        {
          get { return this.password; }
          set { this.password = value; }
        }

        #endregion // 数据

        #region 构造析构

        private HallModule()
        {
        }

        /// <summary>
        /// 消息结构中定长缓冲区的字节数
        /// </summary>
        private static int FixedBufferBytes(Type owner, string field)
        {
          // Looks up an instance field of any visibility by name. A name that matches no field, or
          // a reference-type field, yields int.MaxValue, which leaves the Math.Min callers bounded
          // by the message's own count alone.
          FieldInfo info = owner.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
          return (info != null && info.FieldType.IsValueType) ? Marshal.SizeOf(info.FieldType) : int.MaxValue;
        }

        #endregion // 构造析构

        #region 消息处理

      /// <summary>
      /// Calls the base handler first, passing the ids and payload by ref so it can change them
      /// before the switch below reads them.
      /// </summary>
      protected override bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
      {
        Debug.Log("hall 0x({0:X2}--{1:X2}) {2}", idMain, idSub, obj);
        base.HandleMessages(ref idMain, ref idSub, ref obj);

        // Defaults to true, so any main or sub id not listed keeps the message here. Every
        // MAIN_WP_MOBILE_REQUEST message passes on.
        bool hooked = true;
        switch (idMain)
        {
          case Pub.MAIN_WPSERVER_REQUEST: // 代理服务器
            switch (idSub)
            {
              case Pub.SUB_WPSERVER_REQUEST_PROXY_RET:
                this.OnMsgRequestProxyRet(obj);
                break;
              default:
                break;
            }// 代理服务器
            break;
          case Pub.MAIN_CLT2HALL:
            switch (idSub)
            {
              case Pub.SUB_WPSERVER_CONNECT_MS_RET:
                this.OnMsgMainServerRet(obj);
                break;
              case Pub.S_C_GateSrv_CheckHallVer_Ret:
                this.OnMsgCheckHallVerionRet(obj);
                break;
              case Pub.S_C_GateSrv_USER_LOGIN_RET:
                this.OnMsgLoginRet(obj);
                break;
              case Pub.SUB_WPSERVER_USERDATA_21:
                this.OnMsgUserData(obj);
                break;
              case Pub.S_C_GateSrv_List_Ret:
                this.OnMsgServerList(obj);
                break;
              case Pub.S_C_GateSrv_ListEx_Ret:
                this.OnMsgServerListEx(obj);
                break;
              case Pub.SUB_WPSERVER_CONNECT_GS_SIMPLE_RET:
                this.OnMsgConnectGSSimpleRet(obj);
                break;
              case Pub.SUB_WPSERVER_HALLLOGIN_RET:
                this.OnMsgHallLoginRet(obj);
                // hooked = false lets the message go on to the UI handlers (BaseModule.MessageHandler).
                // Cases left true are ones this module handles by itself.
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_HAL_SERVER_INFO_21:
                this.OnMsgHallServerInfo21(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_HAL_USERDATA_22:
                // The payload goes by ref so the handler can swap it for a table that later
                // handlers receive, since this case passes the message on.
                this.OnMsgHallUserData22(ref obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_HAL_USER_LOCK:
                OnMsgHallLock(obj);
                break;
              case Pub.SUB_WPSERVER_YOUR_GAMEDATA_22:
                this.OnMsgYourGameData22(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_HAL_SERVERINFO_EX:
                this.OnMsgHallServerInfoEx(obj);
                break;
              case Pub.SUB_WPSERVER_HALL_REQUEST_TYPE:
                this.OnMsgHallRequestType(obj);
                break;
              case Pub.SUB_WPSERVER_HINT_MSG_EX:
                this.OnMsgHallHintMsgEx(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_HINT_MSG:
                this.OnMsgHallHintMsg(obj);
                hooked = false;
                break;
              case Pub.SUB_BANK_SERVER_CUT:
                this.OnMsgServerCut(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_MODIFY_INFO_RES:
                this.OnMsgModifyInfo(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_USER_LEFT:
                this.OnMsgUserLeft(obj);
                hooked = false;
                break;
              case Pub.SUB_WPSERVER_USER_CUT:
                hooked = false;
                break;
              case 130: // 领取点分数列表
                this.OnScoreLimitList(obj);
                break;

              //不须让子系统处理的消息
              case Pub.SUB_WPSERVER_RENRENQIANG: // 无用
              case Pub.SUB_WPSERVER_WPALLMINMONEY: // 无用
              case Pub.SUB_WPSERVER_WPBATHROOMNUM:// 无用
              case Pub.SUB_WPSERVER_WPNOTICENODE: // 无用
              case Pub.SUB_WPSERVER_RESPCHECKINMSG: // 无用
              case Pub.SUB_HALL_LOTTERY_RESP:// 控制派奖 在子游戏收到的消息是 SUB_HALL_LOTTERY_RESP_NEW
              case Pub.SUB_WPSERVER_NOOB_GREET:// 新手登录祝福语 无用

              case Pub.SUB_WPSERVER_QUERY_TASKINFO_RES:// 拉取任务信息列表回应，包含任务响应结果 无用
              case Pub.SUB_WPSERVER_MIS_BOARD://刷新任务面板，如客户端不显示任务面板，则无需做任何处理 无用
              case Pub.SUB_WPSERVER_SET_TASK_RESULT://服务器响应：设置任务返回结果 无用
              case Pub.SUB_WPSERVER_MRG_CANCEL_TASK_RESULT://服务器响应：码头撤销任务返回结果 无用
              case Pub.SUB_WPSERVER_QUERY_USERTASK_RES: //玩家要求查看自已的任务状况，及返回结果 无用
              case Pub.SUB_WPSERVER_REMIND_SET_USSD_RESULT://服务器响应,设置任务返回结果 无用
              case Pub.SUB_WPSERVER_BROADCAST_TASK_RESULT://服务器广播某玩家进度(码头此推此消息时，不发此消息) 无用
              case Pub.SUB_WPSERVER_TASK_FINISHED: //服务器广播某玩家任务完成，带任务ID与onecode，服务器一定不能发此消息给码头 无用
              case Pub.SUB_WPSERVER_MASSAGE_BROADCAST://在线用户通知 无用
              case Pub.SUB_WPSERVER_MSG_BOARD://服务器PUSH了一个用户的消息到面板，通知客户端刷新消息面板
              case Pub.SUB_WPSERVER_QUERY_VIP_RES://查询VIP反馈 无用
              case Pub.SUB_WPSERVER_LUCKY_GIFT_RES:  // 查询幸运礼金 无用
              case Pub.SUB_WPSERVER_ATTREND_PRIZE_RES:    //获取签到信息
              case Pub.SUB_WPSERVER_ATTEND_RET:			//签到结果
                #region 兑换相关信息
              case Pub.SUB_WPSERVER_GET_MP_INFO:
              case Pub.SUB_WPSERVER_ADD_ACCOUNT_RETURN:
              case Pub.SUB_WPSERVER_SEND_CAPTCHA_RETURN:
              case Pub.SUB_WPSERVER_EXCHANGE_RETURN:
              case Pub.SUB_WPSERVER_GET_VENDOR_INFO:
              case Pub.SUB_WPSERVER_GET_USERNEWEXCHANGERECORD:
              case Pub.SUB_WPSERVER_GET_VENDORRECEIVER:
                #endregion
              case Pub.SUB_REMIND_USER_GAMES:
              case Pub.SUB_WPSERVER_GETGAME2CHARGE_ADDR_RETURN:
                // All cases from SUB_WPSERVER_RENRENQIANG down fall through to here. This module
                // does nothing with them and only marks them to pass on.
                hooked = false;
                break;
              // Unlike the grouped cases above, this one updates the login prize items before
              // passing the message on.
              case Pub.SUB_WPSERVER_LOGIN_PRISE_INFO:
                this.OnLoginPriseInfo(obj);
                hooked = false;
                break;
              default: break;
            }// SUB_CLT2HALL
            break;
          case Pub.MAIN_CLT2PROP:
            switch (idSub)
            {
              case Pub.SUB_WPSERVER_FASTREGIST_RESULT:
                this.OnMsgRegistResult(obj);
                hooked = false;
                break;
              case Pub.SUB_WP_2_CLT_FASTBIND_RESP:
                this.OnMsgFastRegistResult(obj);
                hooked = false;
                break;
              case Pub.SUB_WP_CS_MSG_USER_AVATAR_CHANGED:
                hooked = false;
                break;
              default: break;
            }// SUB_CLT2PROP
            break;
          case Pub.MAIN_WP_MOBILE_REQUEST:
            hooked = false;
            break;
          default: break;
        }// switch idMain

        return hooked;
      }

      #endregion // 消息处理

        #region 登录注册

        /**
          @brief	发起登陆。目前处于调试状态暂不断开与登录SERVER的连接
          eGameId为0时为大厅，1...
          */
      public bool UserLogin(string username, string password, ushort gameId, string bindcode = "")
      {
        // Stored before the login task starts, so the later game-server login and ReLogin can
        // resend the same name and password.
        this.username = username;
        this.password = password;
        this.bindcode = bindcode;
        this.GameId = gameId;

        // Returns true after starting the login task, whatever the task then does; the server's
        // answer arrives later in OnMsgLoginRet.
        this.DoTaskLogin(username, password, gameId, false, bindcode);

        HallLogic.login_with_mobile = false;
        return true;
      }

      private void OnMsgRequestProxyRet(object obj)
      {
        WCServer_Client_Request_Proxy_Ret data = (WCServer_Client_Request_Proxy_Ret)obj;
        // On failure only a log line is written; on success the proxy address is logged and
        // nothing is stored.
        if (!data.Success)
        {
          Debug.Log("网络异常!");
          return;
        }

        string ip = Utils.IpString(data.localIP);
        Debug.Log("proxy server:  {0}:{1}", ip, data.localPort);
      }

      /**
        @brief 向登录服务器请求MainServer信息
        */
      private bool RequestMainServer()
      {
        WPServer_CONNECT_MS send;
        send.iRequest = 1;
        // 加个延时
        Thread.Sleep(1000);
        // The one-second sleep above blocks the calling thread; the return value is whatever
        // SendMsg reports.
        return packer.SendMsg(send);
      }

      private void OnMsgMainServerRet(object obj)
      {
        // A nonzero iRes only logs; nothing retries or passes the failure on.
        WPServer_ProxyReg_Ret data = (WPServer_ProxyReg_Ret)obj;
        if (data.iRes != 0)
        {
          Debug.Log("网络异常!");
        }
      }

      /**
        @brief 向登录服务器发送版本校验请求。
        */
      private bool SendHallVersion()
      {
        WPServer_CheckHallVer send;
        // The version number is sent as a fixed constant; the soft id comes from base_def.SORT_ID,
        // 338.
        send.dwHallVer = 1206070;
        send.dwSoftID = (uint)base_def.SORT_ID;
        return packer.SendMsg(send);
      }

      private void OnMsgCheckHallVerionRet(object obj)
      {
        WPServer_CheckHallVer_Ret data = (WPServer_CheckHallVer_Ret)obj;
        if (data.iRes != 0)
        {
          Debug.Log("客户端版本校验失败!");
        }
      }

      /**
        @brief 客户端请求登录
        */
      private bool SendLogin()
      {
        return true;
      }

      private void OnMsgLoginRet(object obj)
      {
        WPServer_Login_Ret data = (WPServer_Login_Ret)obj;
        // A zero iRes starts the 15000 heartbeat. Any other value only logs, adding FailInfo when
        // Success is false.
        if (data.iRes == 0)
        {
          Debug.Log("login success");
          SyComPacker.Singleton.StartHeartBeat(15000);
        }
        else
        {
          Debug.Log("login {0}", data.Success ? "Success" : "Fail");
          if (!data.Success)
          {
            Debug.Log(data.FailInfo);
          }
        }
      }

      /// 用户信息
      private unsafe void OnMsgUserData(object obj)
      {
        Debug.Log("User Data---------");
        WPServer_Login_UserData data = (WPServer_Login_UserData)obj;

        Debug.Log("_userID " + data._userID);
        Debug.Log("serverID " + data.serverID);
        Debug.Log("userID " + data.userID);

        Debug.Log("bSex " + data.bSex);
        Debug.Log("bType " + data.bType);
        Debug.Log("userLogo " + data.userLogo);
        Debug.Log("strNickName " + data.NickName);
        Debug.Log("lTotalTime " + data.lTotalTime);
        Debug.Log("eBankMoney " + data.eBankMoney);

        // SendLoginGS later copies these cached fields into the game-server login, so this message
        // must arrive before OnMsgHallServerInfo21 for that login to carry real ids.
        HallLogic.m_selfinfo.dwUserID = data._userID;
        HallLogic.m_selfinfo.dwServerID = data.serverID;
        HallLogic.m_selfinfo.dwDynamicUserID = data.userID;
        HallLogic.m_selfinfo.byUserLogo = data.userLogo;

        Utils.CopyBytes(data.bySerialNumberJY, HallLogic.m_selfinfo.bySerialNumberJY);
        HallLogic.m_selfinfo.wSort = data.wSort;
        HallLogic.m_selfinfo.byType = data.bType;
        HallLogic.m_selfinfo.bySex = data.bSex;
        HallLogic.m_selfinfo.nickname = data.NickName;

        // Uses the same 15000 argument as OnMsgLoginRet, so either reply starts the heartbeat.
        SyComPacker.Singleton.StartHeartBeat(15000);
      }

      /// <summary>
      /// 登录S 获取房间列表 4
      /// </summary>
      private unsafe void OnMsgServerList(object obj)
      {
        WPServer_ServerListRet msg = (WPServer_ServerListRet)obj;

        int c = 0;

        // The count is capped by how many whole ServerNode records fit in listInfo. With a
        // 1000-byte buffer and 40-byte nodes, at most 25 are read even if msg.count says 30.
        int count = Math.Min(msg.count, FixedBufferBytes(typeof(WPServer_ServerListRet), "listInfo") / sizeof(ServerNode));
        byte* pByte = msg.listInfo;
        // Walks the fixed buffer as ServerNode records, copying one record out and advancing the
        // pointer by one record per pass.
        ServerNode* pNode = (ServerNode*)pByte;
        Debug.Log(sizeof(ServerNode));
        Debug.Log("listInfo[{0}]: {1}", c, count);
        Debug.Log(">>>{0:X2}, {1:X2}, {2:X2}", *pByte, *(pByte + 1), *(pByte + 2));
        for (; c < count; c++)
        {
          ServerNode node = pNode[0];
          Debug.Log(">>>--{0:d2}/{1:d2} {2}", c, count, node);
          ++pNode;

          // Only nodes for the current GameId are kept. m_serverlist skips a repeated wActID, but
          // serverlist and serverlistex get a new entry every time, so a second list reply for the
          // same ids adds rows again.
          if (node.wGameID == this.GameId)
          {
            if (!HallLogic.m_serverlist.ContainsKey(node.wActID))
            {
              HallLogic.m_serverlist.Add(node.wActID, node);
            }
            HallLogic.serverlist.Add(new string[] { node.wActID.ToString(), node.ServerName, ((int)node.wUsers).ToString(), ((int)node.wMaxUsers).ToString(), ((int)node.GetMoneyType(node.wFlagId)).ToString() });
            HallLogic.serverlistex.Add(new ServerRoom(node.wActID, node.ServerName, (int)node.wUsers, (int)node.wMaxUsers, (int)node.GetMoneyType(node.wFlagId)));
          }
        }
      }

      /// <summary>
      /// 登录 S 获取房间列表 2
      /// </summary>
      private void OnMsgServerListEx(object obj)
      {
        WPServer_ServerListEXRet msg = (WPServer_ServerListEXRet)obj;
        List<ServerNodeEX> list = msg.Items;
        ArrayList serverList = HallLogic.serverlistex;
        // Each extended node sets the level of every room in serverlistex whose server_id equals
        // its wServerID; a level of 0 is stored as 1.
        foreach (ServerNodeEX ex in list)
        {
          Debug.Log("server list ex {0}==={1}", ex.wServerID, ex.Level);
          foreach (ServerRoom room in serverList)
          {
            if (room.server_id == ex.wServerID)
            {
              room.level = ex.Level != 0 ? ex.Level : 1;
            }
          }
        }

        // 每个等级选一个房间：优先选人数未满400中人数最多的，否则选人数最少的
        for (int level = 1; level <= 3; level++)
        {
          int maxUsers = -1;
          int minUsers = -1;
          ServerRoom busiest = null;
          ServerRoom leastCrowded = null;
          // Suppose level 2 has rooms with 120, 390 and 450 users: 390 is picked. If the rooms had
          // 450 and 420 users, none is under 400 and 420 is picked. maxUsers starts at -1, so a
          // room with 0 users can still be chosen. Strict comparisons make the first room seen win
          // ties. Rooms with a level outside 1 to 3 are never picked.
          foreach (ServerRoom room in serverList)
          {
            if (room.level != level)
            {
              continue;
            }
            if (room.users < 400)
            {
              if (room.users > maxUsers)
              {
                maxUsers = room.users;
                busiest = room;
              }
            }
            else if (minUsers == -1 || room.users < minUsers)
            {
              minUsers = room.users;
              leastCrowded = room;
            }
          }

          // maxUsers still at -1 means no room under 400 users was found for this level.
          ServerRoom chosen = maxUsers == -1 ? leastCrowded : busiest;
          // The first pick for a level is kept for good; later list replies never replace it. A level
          // without any room is not stored, so a later reply can fill it.
          if (chosen != null && !HallLogic.levelserverlist.ContainsKey(level))
          {
            HallLogic.levelserverlist.Add(level, chosen);
          }
        }
      }


      public bool EnterRoom(ushort serverid)
      {
        // Stop runs before the lookup, so it happens even when serverid is unknown and the method
        // returns false.
        MsgCmdManager.Singleton.Stop();

        // serverid is matched against the wActID keys stored by OnMsgServerList. The game id sent
        // is this module's GameId, not the node's.
        if (HallLogic.m_serverlist.ContainsKey(serverid))
        {
          ServerNode node = (ServerNode)HallLogic.m_serverlist[serverid];
          return this.SendConnetGS(node.dwIP, node.dwPort, GameId);
        }

        return false;
      }


      // 请求进入服务器 3-31
      private bool SendConnetGS(uint ip, uint port, ushort gameid)
      {
        Debug.Log("sendConnetGS");
        WPServer_CONNECT_GS_SIMPLE send;
        send.m_dwIP = ip;
        send.m_dwPort = port;
        send.m_wGameID = gameid;
        return packer.SendMsg(send);
      }

      /**
          @brief B代GameServer返回GameServer信息
          */
      private void OnMsgConnectGSSimpleRet(object obj)
      {
        WPServer_CONNECT_GS_Simple_Ret data = (WPServer_CONNECT_GS_Simple_Ret)obj;
        // A nonzero iRes logs and returns. Success is only logged; the game-server login starts
        // later, from OnMsgHallServerInfo21.
        if (data.iRes != 0)
        {
          Debug.Log("网络异常");
          return;
        }
        Debug.Log("ConnectGS success");
      }

      // 登录游戏S 7
      private bool SendLoginGS()
      {
        Debug.Log("SendLoginGS");
        // table_users is cleared before sending, so entries from a previous room are gone even if
        // the send fails.
        HallLogic.table_users.Clear();
        WPServer_HallLogin send = new WPServer_HallLogin();
        send._userID = HallLogic.m_selfinfo.dwUserID;
        send.serverID = HallLogic.m_selfinfo.dwServerID;
        send.userID = HallLogic.m_selfinfo.dwDynamicUserID;
        // Name and Password come from the last UserLogin. The ids, logo, serial and sort were
        // cached by OnMsgUserData, and dwRight is filled from the cached user type byte.
        send.Name = username;
        send.Password = password;
        send.userLogo = HallLogic.m_selfinfo.byUserLogo;
        send.SerialNumberJY = HallLogic.m_selfinfo.bySerialNumberJY;
        send.byClientVer = 6;
        send.wSort = HallLogic.m_selfinfo.wSort;
        send.dwRight = HallLogic.m_selfinfo.byType;

        return this.SendMsg(send, 100);
      }

      // 登录游戏S返回 8
      private void OnMsgHallLoginRet(object obj)
      {
        WPServer_HallLogin_Ret data = (WPServer_HallLogin_Ret)obj;
        // A nonzero iRes is logged with its value; either way HandleMessages passes this message
        // on to later handlers.
        if (data.iRes != 0)
        {
          Debug.Log("hall login ret: " + data.iRes);
          return;
        }
        Debug.Log("hall login success");
      }

    

      // 21 - 游戏信息 21-发送游戏自身信息 7pk专用
      private void OnMsgHallServerInfo21(object obj)
      {
        WPServer_Hal_ServerInfo21 msg = (WPServer_Hal_ServerInfo21)obj;
        Debug.Log("iMaxRooms:" + msg.iMaxRooms);

        // Receiving this game info is what starts the game-server login; nothing else in this
        // class calls SendLoginGS.
        this.SendLoginGS();
      }

      // 22 - 玩家信息 - 坐在其他玩家信息（发送坐在其他玩家信息）
      private unsafe void OnMsgHallUserData22(ref object obj)
      {
        WPServer_Hall_UserData22 msg = (WPServer_Hall_UserData22)obj;
        Hashtable userdatas = new Hashtable();

        // Reads bSize nodes from the dataInfo buffer, capped by how many whole nodes the buffer
        // holds, and keys each by its _userID.
        WPServer_Hall_UserData22_Node* node = (WPServer_Hall_UserData22_Node*)msg.dataInfo;
        int size = Math.Min((int)msg.bSize, FixedBufferBytes(typeof(WPServer_Hall_UserData22), "dataInfo") / sizeof(WPServer_Hall_UserData22_Node));
        for (int i = 0; i < size; i++)
        {
          WPServer_Hall_UserData22_Node* current = node + i;
          // Hashtable.Add throws ArgumentException when two nodes share a _userID, which stops the
          // loop before obj is replaced.
          userdatas.Add(current->_userID, *current);
        }

        // Replacing obj through ref means handlers after this one get the Hashtable, not the
        // WPServer_Hall_UserData22 struct.
        obj = userdatas;
      }

      private void OnMsgHallLock(object obj)
      {
      }

      //22-游戏币信息
      private void OnMsgYourGameData22(object obj)
      {
        WPServer_YourGameData22 data = (WPServer_YourGameData22)obj;

        // Copies the reply's game data field by field into the shared self info; the totals, win,
        // lose and minimum score values are cast to uint on the way.
        HallLogic.m_selfinfo.iScores = data.lScore;
        HallLogic.m_selfinfo.iMoney = data.eMoney;
        HallLogic.m_selfinfo.iBankMoney = data.eBankValue;
        HallLogic.m_selfinfo.lTotal = (uint)data.lTotal;
        HallLogic.m_selfinfo.lWin = (uint)data.lWin;
        HallLogic.m_selfinfo.lLose = (uint)data.lLose;
        HallLogic.m_selfinfo.bRunAway = data.bRunAway;
        HallLogic.m_selfinfo.bLimitIP = data.bLimitIP;
        HallLogic.m_selfinfo.bCut = data.bCut;
        HallLogic.m_selfinfo.lMinScore = (uint)data.lMinScore;
        HallLogic.m_selfinfo.wDifScore = data.wDifScore;
        HallLogic.m_selfinfo.bHasBankPsw = data.bHasBankPsw;
        HallLogic.m_selfinfo.bMaxCut = data.bMaxCut;
        HallLogic.m_selfinfo.wMinNetSpeed = data.wMinNetSpeed;
        HallLogic.m_selfinfo.bMaxRunAway = data.bMaxRunAway;

        HallLogic.m_selfinfo.dwBeginExperience = data.dwBeginExperience;
        HallLogic.m_selfinfo.dwDegreeID = data.dwDegree;
        HallLogic.m_selfinfo.dwThisExperience = data.wThisExperience;
        HallLogic.m_selfinfo.dwCurrExperience = data.wCurrExperience;

        HallLogic.m_selfinfo.iCharms = data.iCharms;
        HallLogic.m_selfinfo.iReliveTime = data.iReliveTime;
      }

      // 44 // 游戏房间情况
      private void OnMsgHallServerInfoEx(object obj)
      {
        WPServer_Hal_ServerInfoEX msg = (WPServer_Hal_ServerInfoEX)obj;
        Debug.Log("iMaxUsers:" + msg.iMaxUsers);
        Debug.Log("iMinUsers:" + msg.iMinUsers);
      }

      // 发送用户类型 18
      private bool SendRepUserType(int iType)
      {
        // Sent through the static packer rather than the base SendMsg.
        WPServer_Hal_RespondType send;
        send.iType = iType;//玩家类型
        return packer.SendMsg(send);
      }

      // 请求用户类型 48
      private void OnMsgHallRequestType(object obj)
      {
        // The type the server asks about is sent straight back as the reply.
        WPServer_Hal_RequestType data = (WPServer_Hal_RequestType)obj;

        //回复用户类型
        this.SendRepUserType(data.iType);
      }

      private void OnMsgHallHintMsgEx(object obj)
      {
        WP_WPServer_Hint_Msg_Ex msg = (WP_WPServer_Hint_Msg_Ex)obj;
        Debug.Log("WP_WPServer_Hint_Msg_Ex.hintStr " + msg.HintString);
      }

      private void OnMsgHallHintMsg(object obj)
      {
        WP_WPServer_Hint_Msg msg = (WP_WPServer_Hint_Msg)obj;
        Debug.Log("WP_WPServer_Hint_Msg.hintStr " + msg.HintString);
      }

      private void OnMsgServerCut(object obj)
      {
        WP_Bank_Server_Cut msg = (WP_Bank_Server_Cut)obj;
        Debug.Log("server cut type:" + msg.byCutType);
      }

      #endregion // 登录注册

      #region 注册

      public bool UserRegister(string loginname, string password, string nickname, byte bsex, string regSvr = "register.example", int regSvrPort = 5060)
      {
        // WRS_IP and WRS_PORT are static, so the address given here stays in place for any code
        // that reads them after this call.
        Pub.WRS_IP = regSvr;
        Pub.WRS_PORT = regSvrPort;

        // Returns true once the register task is started, without waiting for any reply.
        this.DoTaskRegister(loginname, password, nickname, bsex);
        return true;
      }

      /// <summary>
      /// 注册结果
      /// </summary>
      private void OnMsgRegistResult(object obj)
      {
      }

      public bool UserFastRegister(string password)
      {
        // The reconnect to the center server runs first; the return value is whatever SendMsg
        // reports for the fast-register message.
        Reconnect(Pub.CENTER_SERVER_HOST, Pub.CENTER_SERVER_PORT);

        WRServer_Register_Fast msg = new WRServer_Register_Fast(password);
        return SendMsg(msg, Pub.TICKCOUNT);
      }

      /// <summary>
      /// 6
      /// </summary>
      private void OnMsgFastRegistResult(object obj)
      {
      }

      /// <summary>
      /// 改资料 113
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="sex"></param>
      /// <param name="loginname"></param>
      /// <param name="nickname"></param>
      /// <param name="password"></param>
      /// <param name="oldpassword"></param>
      /// <returns></returns>
      public bool ModifyInfo(uint uid, byte sex, string loginname, string nickname, string password, string oldpassword)
      {
        // Returns true once the modify task is started; success or failure arrives later in
        // OnMsgModifyInfo.
        this.DoTaskModifyInfo(uid, sex, loginname, nickname, password, oldpassword);
        return true;
      }

      /// <summary>
      /// 修改资料返回 113
      /// </summary>
      /// <param name="obj"></param>
      private void OnMsgModifyInfo(object obj)
      {
        // A zero iRes means success; any other value logs FailInfo.
        WPServer_Modify_Info_Res data = (WPServer_Modify_Info_Res)obj;

        if (data.iRes == 0)
        {
          Debug.Log("modify info success");
        }
        else
        {
          Debug.Log("modify info failed:" + data.FailInfo);
        }
      }

      #endregion // 账号相关

      private void OnMsgUserLeft(object obj)
      {
        WP_WPServer_UserLeft msg = (WP_WPServer_UserLeft)obj;
      }

      //超时强退
      public bool SendCutGameServer(byte byRequest)
      {
        WP_WPServe_User_CutGameServer send;
        send.byRequest = byRequest;
        return this.SendMsg(send, 100);
      }

      #region 主页牌桌 \ 派奖

      /// <summary>
      /// 获取鲸子与人民币一比率
      /// </summary>
      /// <returns></returns>
      public bool SendGetJettonMoney()
      {
        WPServer_Get_JettonMoney send;
        // Sends the cached user id together with this module's GameId, so OnMsgUserData must have
        // filled dwUserID first.
        send.dwUserID = HallLogic.m_selfinfo.dwUserID;
        send.wGameID = GameId;
        return this.SendMsg(send, 100);
      }

      /// <summary>
      /// 领取原因 与 领取点分数
      /// </summary>
      private void OnScoreLimitList(object obj)
      {
        WPServer_ScoreLimit msg = (WPServer_ScoreLimit)obj;
        unsafe
        {
          // Entries are appended to score_limit_list without clearing it, so each reply adds to
          // what earlier replies left. The loop stops at wUserNum or at the number of whole
          // records listInfo holds, whichever is smaller.
          ST_GameScoreLimit* pNode = (ST_GameScoreLimit*)msg.listInfo;
          ushort userNum = msg.wUserNum;
          Debug.Log("-> WPServer_ScoreLimit count = {0}", userNum);
          int limit = Math.Min((int)userNum, FixedBufferBytes(typeof(WPServer_ScoreLimit), "listInfo") / sizeof(ST_GameScoreLimit));
          for (int i = 0; i < limit; i++)
          {
            ST_GameScoreLimit ls = *(pNode + i);
            HallLogic.score_limit_list.Add(ls);
            Debug.Log("-> WPServer_ScoreLimit score[{0}] = {1}", i, ls);
          }
        }
      }


      #endregion // 主页牌桌 \ 派奖

        private void OnLoginPriseInfo(object obj)
        {
            ((WPServer_RespLoginPriseInfo)obj).UpdateItemsAll();

            // Logs the item count held by WPServer_RespLoginPriseInfoAll after UpdateItemsAll has
            // run on the reply.
            Debug.Log("WPServer_RespLoginPriseInfoAll <<< {0}", WPServer_RespLoginPriseInfoAll.Items.Count);

        }

        public void ReLogin(ushort gameId)
        {
            // Stops the heartbeat before the new login task. The stored username and password are
            // reused, but an empty bind code is sent instead of the one kept from UserLogin, and
            // unlike UserLogin this does not change GameId.
            m_packer.StopHeartBeat();
            DoTaskLogin(username, password, gameId, false, "");
        }

      #region 手机绑定
      /// <summary>
      /// 手机绑定
      /// </summary>
      /// <param name="byOP"></param>
      /// <param name="strMobile"></param>
      /// <param name="strOldMobile"></param>
      /// <param name="strVerifyCode"></param>
      /// <returns></returns>
      public bool SendBindMobileReq(byte byOP, string strMobile, string strOldMobile, string strVerifyCode)
      {
        // The user id comes from the cached self info; the other arguments pass straight into the
        // request.
        return SendMsg(new WPServer_Bind_Mobile_Req(byOP, HallLogic.m_selfinfo.dwUserID, strMobile, strOldMobile, strVerifyCode), 100);
      }



      #endregion


      /// <summary>
      /// 获取游戏人数
      /// </summary>
      /// <returns></returns>
      public bool SendGetGameUserNum()
      {
        WPServer_Req_GameUser_Num send;
        // Asks for the user count of this module's current GameId.
        send.wGameID = GameId;
        return this.SendMsg(send, 100);
      }
    }
}
