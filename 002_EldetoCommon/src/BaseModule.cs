/*
 * Runs the client's multi-step network tasks, such as login, registration, password recovery,
 * profile edits and table changes, and passes their results to UI message handlers. Each DoTask
 * method builds an ordered array of MsgCmdItem steps and hands it to the MsgCmdManager singleton
 * with a task variable whose type marks the kind of task. While the task runs, onCmdReady can
 * rewrite a step before it is sent, and a per-step handler such as OnRequestProxyRet checks each
 * reply. When the task ends, onTaskDone picks the result method from the type of that variable.
 * Incoming messages pass first through OnCommandAck, then the overridable HandleMessages, then the
 * registered UI delegates; every instance shares one packer and one message dictionary.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace Eldeto.Common
{
    // base class for all kinds of game module instances
    public class BaseModule
    {
        /// <summary>
        /// Task variable for login and the proxy-based tasks; OnRequestProxyRet overwrites ip and
        /// port with the proxy address the center server returns, and host formats that ip as text
        /// through Utils.IpString.
        /// </summary>
        public class VarLogin
        {
            public uint ip;
            public UInt16 port;
            public UInt16 gameId;
            public string username;
            public string psw;
            public string host
            {
                get { return Utils.IpString(ip); }
            }
        }

        /// <summary>
        /// Static, so the GameId property reads and writes one value shared by every instance;
        /// DoTaskLogin sets it, and OnTaskLoginRet uses it to filter the server list.
        /// </summary>
        static UInt16 m_gameId = 0;
        public UInt16 GameId
        {
            get { return m_gameId; }
            set { m_gameId = value; }
        }

        /// <summary>
        /// Shared list of game servers kept from the latest login; DoTaskLogin clears it and
        /// OnTaskLoginRet refills it, and DoTaskChangeTable looks servers up in it.
        /// </summary>
        private static SCMServerList m_gameServerList = SCMServerList.Singleton;
        /// <summary>
        /// Guards the one-time hookup of onCmdReady and onTaskDone to MsgCmdManager, so only the
        /// first instance built with the parameterless constructor receives task callbacks.
        /// </summary>
        private static bool m_CmdCbsHasSet = false;

        private Thread m_sendThread;
        private Timer m_timer;
        private CbOnConnect m_onConnect;
        private CbOnDisconnect m_onDisconnect;
        private CbOnSendOk m_onSendOk;
        private CbOnError m_onError;

        // login result
        private SCMLoginResult loginResult = new SCMLoginResult(true);
        /// <summary>
        /// Result objects handed to the UI delegates by the task-done methods; each instance keeps
        /// its own and reuses them between tasks.
        /// </summary>
        private SCMFastRegResult fastRegResult = new SCMFastRegResult();
        private SCMRegResult regResult = new SCMRegResult();
        private WPServer_Modify_Info_Res m_modifyInfoRes = new WPServer_Modify_Info_Res();

        /// <summary>
        /// Task variable for the check-code request; onTaskDone matches this type to route the
        /// result, and onCmdReady matches it to point connect steps at the proxy.
        /// </summary>
        public class VarLORSANIXGetCheckCode
        {
            public uint ip;
            public UInt16 port;
            public UInt16 gameId;
            public string username;
            public string psw;
            public string host
            {
                get { return Utils.IpString(ip); }
            }
        }

        /// <summary>
        /// Replaced with a failure object and sent to the UI only when the check-code task fails.
        /// </summary>
        private WPServer_GetCheckCode_Res m_CheckCodeRes = new WPServer_GetCheckCode_Res();

        /// <summary>
        /// Task variable for the new-password request; like the check-code variable, its type alone
        /// picks the connect rewrite and the result handler.
        /// </summary>
        public class VarLORSANIXGetNewPassword
        {
            public uint ip;
            public UInt16 port;
            public UInt16 gameId;
            public string checkCode;
            public string psw;
            public string host
            {
                get { return Utils.IpString(ip); }
            }
        }

        /// <summary>
        /// Replaced with a failure object and sent to the UI only when the new-password task fails.
        /// </summary>
        private WPServer_GetNewPassword_Res m_NewPasswordRes = new WPServer_GetNewPassword_Res();

        /// <summary>
        /// Leaves all socket callbacks null and hooks this instance into the shared packer's
        /// message path; the first instance built this way also becomes the receiver of every
        /// MsgCmdManager task callback.
        /// </summary>
        public BaseModule()
        {
            m_onError = null;
            m_onSendOk = null;
            m_onConnect = null;
            m_onDisconnect = null;

            // Sends every decoded struct message to MessageHandler and every other message to
            // MessageUnknownHandler for this instance.
            m_packer.RegisterMsgHandler(MessageHandler, MessageUnknownHandler);

            if (!m_CmdCbsHasSet)
            {
                MsgCmdManager.Singleton.SetCallBacks(onCmdReady, onTaskDone);
                m_CmdCbsHasSet = true;
            }
        }

        /// <summary>
        /// Stores the given socket callbacks and hooks the packer handlers, but does not register
        /// task callbacks with MsgCmdManager, so tasks started from such an instance report to
        /// whichever instance did.
        /// </summary>
        public BaseModule(CbOnError onError,
            CbOnSendOk onSendOk = null,
            CbOnConnect onConnect = null,
            CbOnDisconnect onDisconnect = null)
        {
            m_onError      = onError;
            m_onSendOk     = onSendOk;
            m_onConnect     = onConnect;
            m_onDisconnect  = onDisconnect;

            m_packer.RegisterMsgHandler(MessageHandler, MessageUnknownHandler);
        }

        // make sure register all messages for this user.
        public bool RegisterMsg(string name, Pub.TMsgIds ids, AckMsgHandler handler = null,
            params Pub.TMsgIds[] ackMsgIdsAry)
        {
            // Returns the shared dictionary's AddItem result, so a false value comes from that
            // dictionary.
            return m_dicts.AddItem(name, ids, handler, ackMsgIdsAry);
        }

        public bool RegisterMsg(string name, byte idMain, byte idSub, bool isUiMsg,
            AckMsgHandler handler = null, params Pub.TMsgIds[] ackMsgIdsAry)
        {
            // Builds the id pair with the UI flag before delegating to the same dictionary call as
            // the overload above.
            Pub.TMsgIds ids = new Pub.TMsgIds(idMain, idSub, isUiMsg);
            return m_dicts.AddItem(name, ids, handler, ackMsgIdsAry);
        }

        // this unregisters !ALL! (UI and non-ui) handlers
        public void UnRegisterMsgHandlers()
        {
            // Resets to a delegate that always returns true instead of null, so HandleUiMessages
            // keeps reporting a message as handled even with no UI handler attached.
            m_msgHandlerUI = delegate
            {
                return true;
            };
            m_msgHandlerUnknownUI = null;
        }

        //
        // this method :
        //  if forceUnRegisterOthers is true, clears all handlers before register this one
        //  if forceUnRegisterOthers is false, merge this handler with others
        //
        public void RegisterMsgHandler(MsgHandler msgHandler, MsgHandlerUnknown msgHandlerUnknown = null, bool forceUnRegisterOthers = true)
        {
            // With the default true, earlier handlers are dropped first; with false the new
            // delegates are combined with the ones already present.
            if (forceUnRegisterOthers)
            {
                UnRegisterMsgHandlers();
            }

            // The unknown-message handler is only merged when a struct handler is also given;
            // passing null for msgHandler ignores both.
            if (msgHandler != null)
            {
                // After UnRegisterMsgHandlers this field is the always-true delegate, so +=
                // combines it with the new one; a multicast delegate returns the last handler's
                // value, so the new handler's result decides.
                if (m_msgHandlerUI == null)
                    m_msgHandlerUI = msgHandler;
                else
                    m_msgHandlerUI += msgHandler;

                if (msgHandlerUnknown != null)
                {
                    if (m_msgHandlerUnknownUI == null)
                        m_msgHandlerUnknownUI = msgHandlerUnknown;
                    else
                        m_msgHandlerUnknownUI += msgHandlerUnknown;
                }
            }
        }

        //
        // register callback method for non-struct messages,
        // in other words, match callback with handler like in protocol with struct.
        //
        public void RegisterMsgHandlerUnknown(MsgHandlerUnknown msgHandlerUnknown)
        {
            // Null is ignored; otherwise the handler is appended, so several unknown-message
            // handlers can run in sequence and the last one's return value is what
            // HandleUiMessagesUnknown reports.
            if (msgHandlerUnknown != null)
            {
                if (m_msgHandlerUnknownUI == null)
                {
                    m_msgHandlerUnknownUI = msgHandlerUnknown;
                }

                else
                {
                    m_msgHandlerUnknownUI += msgHandlerUnknown;
                }
            }
        }

        public bool IsSending
        {
            get { return (m_sendThread != null); }
        }

        // this for the modify pwd result
        public bool OnModifyInfo(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            // Step handler for the modify-info task: succeeds when at least one reply object
            // arrived and does not read its contents.
            if (ary == null || ary.Count <= 0)
            {
                return false;
            }

            return true;
        }
        // this for fast regresult
        public bool OnFastRegRet(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            // Copies the referral fast-register reply into the running task's VarFastReg and
            // returns the server's own success flag as the step result.
            if (ary == null || ary.Count <= 0)
            {
                return false;
            }
            
            // Only the first reply object is read; the cast expects the referral-style register
            // reply.
            WRServer_Register_TGIDFast_Res regres = (WRServer_Register_TGIDFast_Res)ary[0];
            VarFastReg v = (VarFastReg)MsgCmdManager.Singleton.Var;
            v.LoginName = regres.LoginName;
            v.NickName = regres.NickName;
            v.FailInfo = regres.FailInfo;
            v.Sex = regres.Sex;

            return regres.Success;
        }

        private static ushort m_idTable;
        private static byte m_idChair;
        /// <summary>
        /// Step handler for the seat search: stores the server-chosen room and station in the
        /// static fields that onCmdReady later writes into the ComeInRoom step of the same task.
        /// </summary>
        public bool OnFindSeatEx(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            if (ary == null || ary.Count <= 0)
            {
                return false;
            }

            WP_WPServerFindSeatRes findSeatRes = (WP_WPServerFindSeatRes)ary[0];

            VarChangeTable v = (VarChangeTable)MsgCmdManager.Singleton.Var;
            // Static storage is used because onCmdReady runs as a separate callback and reads
            // these values when the later ComeInRoom step is prepared.
            m_idTable = findSeatRes.byRoomID;
            m_idChair = findSeatRes.byRoomStation;

            Debug.Log(">>>>Find New Seat: d={0}, c={1}", m_idTable, m_idChair);
            return true;
        }

        // this for regresult
        public bool OnRegRet(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            if (ary == null || ary.Count <= 0)
            {
                return false;
            }

            // Step handler for register replies: copies name, nickname, failure text and sex into
            // the task's VarFastReg and returns the server's success flag.
            WRServer_Register_Fast_Res regres = (WRServer_Register_Fast_Res)ary[0];
            VarFastReg v = (VarFastReg)MsgCmdManager.Singleton.Var;
            v.LoginName = regres.LoginName;
            v.NickName = regres.NickName;
            v.FailInfo = regres.FailInfo;
            v.Sex = regres.Sex;

            return regres.Success;
        }

        /// <summary>
        /// Step handler for the proxy request in the login and recovery tasks: on a good reply it
        /// records the proxy address globally and in the task variable so the following connect
        /// step can use it.
        /// </summary>
        public bool OnRequestProxyRet(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            Debug.Log("->->->={0},{1}-{2},{3} ", success, ids.idMain, ids.idSub, ary.Count);
            if (ary == null || ary.Count <= 0)
            {
                return false;
            }

            if (success)
            {
                WCServer_Client_Request_Proxy_Ret rp = (WCServer_Client_Request_Proxy_Ret)ary[0];
                // A negative proxy reply ends the step with false and sends the login-failure
                // result to the UI at once with a fixed failure text.
                if (!rp.Success)
                {
                    loginResult.FailInfo = "网络异常! (代理服务器连接失败)";
                    Debug.Log(loginResult.FailInfo);
                    HandleUiMessages(1, 2, loginResult);
                    return false;
                }

                // WrMsgs keeps the proxy address for onCmdReady, which copies it into the
                // CmdConnect step created with address 0 and port 0.
                WrMsgs.PROXY_SERVER_IP = Utils.IpString(rp.localIP);
                WrMsgs.PROXY_SERVER_PORT = rp.localPort;

                // The as-cast leaves the variable alone when the running task is one of the
                // recovery tasks, whose variables are not VarLogin.
                VarLogin v = MsgCmdManager.Singleton.Var as VarLogin;
                if (v != null)
                {
                    v.ip = rp.localIP;
                    v.port = rp.localPort;
                }
                return true;
            }
            else
            {
                // When success is false, the first reply object is expected to be an ErrTimeout
                // carrying the timeout text.
                Debug.Log("wrong OnRequestProxyRet: {0}", (ary[0] as ErrTimeout).Info);
                return false;
            }
        }

        /// <summary>
        /// Step handler for the login replies: fails as soon as a login result carries a code other
        /// than success, logs user data, and otherwise passes the incoming success flag through.
        /// </summary>
        public bool OnLoginRet(bool success, Pub.TMsgIds ids, ArrayList ary)
        {
            foreach (object o in ary)
            {
                if (o is WPServer_Login_Ret)
                {
                    WPServer_Login_Ret r = (WPServer_Login_Ret)o;
                    if (r.iRes != (byte)WPServer_Login_Ret._RES.RES_SUCEESS)
                    {
                        return false;
                    }
                }
                else if (o is WPServer_Login_UserData)
                {
                    WPServer_Login_UserData u = (WPServer_Login_UserData)o;
                    Debug.Log("WPServer_Login_UserData: " + u);
                }
            }
            return success;
        }
        
        /// <summary>
        /// Starts the login task; the static game id is set first because OnTaskLoginRet filters
        /// the returned server list by it.
        /// </summary>
        public void DoTaskLogin(string name, string psw, UInt16 gameId, bool isVisitor = false, string bindcode = "")
        {
            m_gameId = gameId;

            // Steps run in order: connect to the center server, ask it for a proxy, reconnect to
            // the proxy address filled in by onCmdReady, initialise the session, check the
            // version, log in, and finally wait for the gate-server list reply; each step has a
            // 10000 limit except the login step, which gets twice that.
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Center Server
                new MsgCmdItem(new CmdConnect(Pub.CENTER_SERVER_HOST, Pub.CENTER_SERVER_PORT),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                // send (gameId) to Center Server
                new MsgCmdItem(new WCServer_Client_Request_Proxy(gameId), 
                    OnRequestProxyRet,
                    10000),

                // reconnect to proxy/center server
                new MsgCmdItem(new CmdConnect(0, 0),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT, true),

                // init parameter for this module instance/connection
                new MsgCmdItem(new WPServer_CONNECT_MS(1),
                    null,
                    10000),

                // check version
                new MsgCmdItem(new WPServer_CheckHallVer(base_def.SORT_ID, 1206070),
                    null,
                    10000),

                // login Game Logic Server
                new MsgCmdItem(new WPServer_Login(name, psw, isVisitor, bindcode),
                    OnLoginRet,
                    10000 * 2),

                // login Game Logic Server
                new MsgCmdItem(new CmdNull(new Pub.TMsgIds(Pub.MAIN_CLT2HALL, Pub.S_C_GateSrv_List_Ret)),
                    OnLoginRet,
                    10000)
            };

            // All earlier server lists are emptied before the task starts, so the lists only hold
            // data from this login.
            Debug.Log("Login: name={0}", name);

            // clear the game list
            m_gameServerList.Clear();

            HallLogic.serverlist.Clear();
            HallLogic.serverlistex.Clear();
            HallLogic.levelserverlist.Clear();
            HallLogic.score_limit_list.Clear();

            // close connection first
            m_packer.Disconnect(null);

            // clear ack queue
            MsgAckQueue.Singleton.Clear();

            // => MsgCmdManager.Singleton.CbOnTaskDone
            MsgCmdManager.Singleton.RunTask(cmdAry, new VarLogin(), true);
        }

        /// <summary>
        /// Single-step task; OnModifyInfo only checks that a reply arrived, and OnTaskModify
        /// reports to the UI only when the task fails.
        /// </summary>
        public void DoTaskModifyInfo(uint uid, byte sex,string loginname,  string nickname, string password,string oldpassword)
        {
            Debug.Log("ModifyInfo: {0},{1},{2},{3}",uid, sex, loginname, nickname);
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                new MsgCmdItem(new WPServer_Modify_Info(uid, sex,loginname, nickname, password,oldpassword),
                    OnModifyInfo,
                    10000)
            };
            MsgCmdManager.Singleton.RunTask(cmdAry, new VarModifyInfo(), true);
        }

        /// <summary>
        /// Two steps: connect to the register server with a limit of 0, then send the fast-register
        /// request with the OnRegRet handler; unlike the login task, no disconnect or ack-queue
        /// clear happens first.
        /// </summary>
        public void DoTaskFastRegister(string psw)
        {
            Debug.Log("FastRegister ...");
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Register Server
                new MsgCmdItem(new CmdConnect(Pub.WRS_IP, Pub.WRS_PORT),
                    null,
                    0,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                new MsgCmdItem(new WRServer_Register_Fast(psw), 
                    OnRegRet,
                    10000)
            };

            VarFastReg vd;
            vd = new VarFastReg();
            // The password is kept in the task variable because the reply fills in the remaining
            // fields of this same object.
            vd.Password = psw;

            MsgCmdManager.Singleton.RunTask(cmdAry, vd, false);
        }

        /// <summary>
        /// Same as DoTaskFastRegister but sends the referral id too and checks the reply with
        /// OnFastRegRet, with twice the usual limit.
        /// </summary>
        public void DoTaskFastRegisterTuiGuang(string psw, string tgId)
        {
            Debug.Log("FastRegister ...");
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Register Server
                new MsgCmdItem(new CmdConnect(Pub.WRS_IP, Pub.WRS_PORT),
                    null,
                    0,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                new MsgCmdItem(new WRServer_Register_TGIDFast(psw, tgId), 
                    OnFastRegRet,
                    10000 * 2)
            };

            VarFastReg vd;
            vd = new VarFastReg();
            vd.Password = psw;

            MsgCmdManager.Singleton.RunTask(cmdAry, vd, false);
        }

        /// <summary>
        /// Connects to the register server, then sends a full registration with a limit of three
        /// times 10000; the VarReg variable steers the result to OnTaskRegister.
        /// </summary>
        public void DoTaskRegister(string loginname, string password, string nickname, byte bsex)
        {
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Register Server
                new MsgCmdItem(new CmdConnect(Pub.WRS_IP, Pub.WRS_PORT),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                new MsgCmdItem(new WRServer_Register(loginname,  password, nickname, bsex), 
                    OnRegRet,
                    10000 * 3)
            };
            VarReg vd;
            vd = new VarReg();
            vd.LoginName = loginname;
            vd.NickName = nickname;
            vd.Password = password;
            // Any nonzero bsex becomes true; only 0 becomes false.
            vd.Sex = (bsex == 0 ? false : true);

            MsgCmdManager.Singleton.RunTask(cmdAry, vd, false);
        }

        /// <summary>
        /// Looks up the requested game server in the list saved at login and, if it is present,
        /// runs the seat search, room-leave and room-enter steps as one task.
        /// </summary>
        public void DoTaskChangeTable(UInt16 gameServerId, byte lastTable = 0, byte lastChair = 0)
        {
            Debug.Log("DoTaskChangeTable...");
            
            // Dumps the known server list to the log before the lookup, one line per node with its
            // id and address.
            ArrayList serList = m_gameServerList.GetServers();
            Debug.Log();
            Debug.Log("list.count = {0}", serList.Count);
            foreach(object o in serList)
            {
                ServerNode n = (ServerNode)o;
                Debug.Log("{0}\t{1}", n.wActID, n.ServerIpPort);
            }
            Debug.Log();

            // A node with an IP of 0 is taken as absent; the UI then gets a failed task result at
            // once and no task starts.
            ServerNode node = m_gameServerList.GetNode(gameServerId);
            if (node.dwIP == 0)
            {
                Debug.Log("GameSever [{0}] Not Available", gameServerId);
                HandleUiMessages(1, 252,
                    new SCMTaskResult(false, 161, "服务器不存在！"));
                return;
            }
            else
            {
                Debug.Log("lastTable={0}, lastChair={1}", lastTable, lastChair);

                // Order matters: the seat search stores the new room and station, the room-leave
                // step follows, and the ComeInRoom step is filled from the stored values by
                // onCmdReady.
                MsgCmdItem[] cmdAry = new MsgCmdItem[]
                {
                    new MsgCmdItem(new WP_WPServerFindSeatEx(WP_WPServerFindSeatEx.OP.EM_CHANGE_SEAT, lastTable, lastChair),
                        OnFindSeatEx,
                        10000),

                    new MsgCmdItem(new WPServer_RoomLeft(WPServer_RoomLeft._TYPE.OnlyForChangTable),
                        null,
                        10000),

                    new MsgCmdItem(new WP_WPServer_ComeInRoom(), null, 10000, MsgCmdItem.CmdType.MSG, true)
                };

                MsgCmdManager.Singleton.RunTask(cmdAry, new VarChangeTable(), true);
            }
        }

        #region MsgCmdManager cbs

        //
        // Pub.TMsgIds: from which we can get the reason why callback, and args are related to this method
        //  in fact this(ids) can be done by ( vd is VarXXX)
        // 
        // object: might be the args for one msg or the return from this callback

        // this is CbOnCmdReady registered in the constructor
        public object onCmdReady(Pub.TMsgIds ids, object obj)
        {
            // get the host from Center Server
            if (obj is CmdConnect)
            {
                // Rewrites every CmdConnect during login and the two recovery tasks with the proxy
                // address stored by OnRequestProxyRet; connects for other tasks keep their own
                // address.
                CmdConnect cc = (CmdConnect)obj;
                if (MsgCmdManager.Singleton.Var is VarLogin ||
                    MsgCmdManager.Singleton.Var is VarLORSANIXGetCheckCode ||
                    MsgCmdManager.Singleton.Var is VarLORSANIXGetNewPassword)
                {
                    cc.host = WrMsgs.PROXY_SERVER_IP;
                    cc.port = WrMsgs.PROXY_SERVER_PORT;
                    Debug.Log("<=== PROXY {0}:{1} ===>", cc.host, cc.port);
                    Debug.Log("<--= PROXY {0}:{1} =-->", cc.host, cc.port);
                }
            }
            else if (obj is WPServer_Login)
            {
                // Sets the login name on the outgoing login request from the running task
                // variable, cast as VarFastReg.
                VarFastReg varFR = (VarFastReg)MsgCmdManager.Singleton.Var;
                WPServer_Login login = (WPServer_Login)obj;
                login.Name = varFR.LoginName;
            }else if (obj is WP_WPServer_ComeInRoom)
            {
                // Writes the room and station saved by OnFindSeatEx into the room-enter request
                // just before it is sent.
                WP_WPServer_ComeInRoom comeInRoom = (WP_WPServer_ComeInRoom)obj;
                VarChangeTable varChangeTable = (VarChangeTable)MsgCmdManager.Singleton.Var;
                comeInRoom.roomID = m_idTable;
                comeInRoom.roomStation = m_idChair;
                Debug.Log(">>>>Set New Seat: d={0}, c={1}", m_idTable, m_idChair);
                obj = comeInRoom;
            }
            return obj;
        }

        /// <summary>
        /// Only a failed check-code task produces a UI message, built with a fixed failure text; a
        /// successful task sends nothing to the UI from here.
        /// </summary>
        public void OnTaskLORSANIXGetCheckCodeRet(bool success, Queue<MsgCmdItem> taskResult)
        {
            if (!success)
            {
                m_CheckCodeRes = new WPServer_GetCheckCode_Res("网络异常!", false);
                HandleUiMessages(3, 116, m_CheckCodeRes);
            }
        }

        /// <summary>
        /// Only a failed new-password task produces a UI message, built with a fixed failure text.
        /// </summary>
        public void OnTaskLORSANIXGetNewPasswordRet(bool success, Queue<MsgCmdItem> taskResult)
        {
            if (!success)
            {
                m_NewPasswordRes = new WPServer_GetNewPassword_Res("网络异常!", false);
                HandleUiMessages(3, 118, m_NewPasswordRes);
            }
        }

        /// <summary>
        /// Walks every finished step of the login task, collecting the server list, the login reply
        /// and the user data into loginResult, then sends that result to the UI once.
        /// </summary>
        public void OnTaskLoginRet(bool success, Queue<MsgCmdItem> taskResult)
        {
            // The overall task result is stored first; the loop below only adds detail and never
            // changes it.
            loginResult.Success = success;

            while (taskResult.Count > 0)
            {
                MsgCmdItem o = taskResult.Dequeue();
                // A connect step whose first reply is a timeout records that timeout and stops
                // reading further steps; a connect step without a timeout is skipped.
                if (o.cmdType == MsgCmdItem.CmdType.CMD_CONNECT)
                {
                    // connect timeout
                    if (o.msgRecvAry[0] is ErrTimeout)
                    {
                        loginResult.Timeout = ((ErrTimeout)o.msgRecvAry[0]).MilliSeconds;
                        break;
                    }
                    continue;
                }

                // A step can hold several reply objects, so each is checked by type.
                for (int i = 0; i < o.msgRecvAry.Count; i++)
                {
                    // server list
                    if (o.msgRecvAry[i] is WPServer_ServerListRet)
                    {
                        WPServer_ServerListRet svrlstRet = (WPServer_ServerListRet)o.msgRecvAry[i];
                        int svrNodeLen = 1;
                        int ii = 0;
                        int svrNum = 0;
                        {
                            // The reply holds count ServerNode records laid out one after another
                            // from listInfo, read here through a pointer; with count 3 the loop
                            // reads nodes 0, 1 and 2.
                            svrNum = svrlstRet.count;
                            unsafe
                            {
                                ServerNode* pSvrNode = (ServerNode*)svrlstRet.listInfo;
                                Debug.Log("==>>>listInfo[{0}]: {1}", ii, svrNum);
                                for (; ii < svrNum; ++ii, ++pSvrNode)
                                {
                                    ServerNode node = *pSvrNode;
                                    Debug.Log("==>>>{0:d2} {1:d2}/{2:d2} {3}", i, ii, svrNum, node);

                                    // len >>
                                    {
                                        svrNodeLen += sizeof(ServerNode);
                                    }
                                    // << len

                                    if (node.wGameID == m_gameId && node.ScoreRoom)
                                    {
                                        // Only nodes for the game id saved by DoTaskLogin that are
                                        // marked as score rooms are kept; for example two matching
                                        // score rooms out of five nodes add two entries.
                                        m_gameServerList.AddNode(node);
                                    }
                                }
                            }
                        }
                    }

                    // login ok
                    else if (o.msgRecvAry[i] is WPServer_Login_Ret)
                    {
                        // The login reply is stored in loginResult even when the task failed, so
                        // the UI can see the server's result codes.
                        WPServer_Login_Ret login_ret = (WPServer_Login_Ret)o.msgRecvAry[i];
                        loginResult.LoginRet = login_ret;
                        if (!success)
                        {
                            Debug.Log("loginResult.ErrorInfo:{0}", loginResult.ErrorInfo);
                        }
                        Debug.Log("{0}, {1}, {2}",
                            (WPServer_Login_Ret._RES)login_ret.iRes, (WPServer_Login_Ret._RES2)login_ret.dwRetVal,
                            login_ret.FailInfo);
                    }

                    // userdata
                    else if (o.msgRecvAry[i] is WPServer_Login_UserData)
                    {
                        loginResult.UserData = (WPServer_Login_UserData)o.msgRecvAry[i];
                    }

                    // timeout
                    else if (o.msgRecvAry[i] is ErrTimeout)
                    {
                        Debug.Log("Timeout !!!");
                    }
                }
            }

            Debug.Log("=====================");
            Debug.Log(success ? "Login Success." : "Login Failure !");

            HandleUiMessages(1, 2, loginResult);
        }

        /// <summary>
        /// Builds the fast-register result for the UI from the first finished step, with the task
        /// flag as the success value.
        /// </summary>
        public void OnTaskFastRegister(bool success, Queue<MsgCmdItem> taskResult)
        {
            Debug.Log("FastRegister ------------ {0}", success);
            fastRegResult.Success = success;//进来了么
            VarFastReg varFR;
            MsgCmdItem mci;

            varFR = (VarFastReg)MsgCmdManager.Singleton.Var;
            // A generic failure text is set first, so it remains whenever the dequeued step holds
            // no register reply.
            varFR.FailInfo = string.Format("快速注册失败!{0}（连接服务器出错或通信超时）", Environment.NewLine);

            // Takes the first step off the queue and reads only its first reply object; both plain
            // and referral register replies are handled the same way.
            mci = taskResult.Dequeue();  // register
            if (mci.msgRecvAry[0] is WRServer_Register_Fast_Res)
            {
                WRServer_Register_Fast_Res reg_ret = (WRServer_Register_Fast_Res)mci.msgRecvAry[0];
                varFR.LoginName = reg_ret.LoginName;
                varFR.NickName = reg_ret.NickName;
                varFR.FailInfo = reg_ret.FailInfo;
                varFR.Sex = reg_ret.Sex;
            }
            else if (mci.msgRecvAry[0] is WRServer_Register_TGIDFast_Res)
            {
                WRServer_Register_TGIDFast_Res reg_ret = (WRServer_Register_TGIDFast_Res)mci.msgRecvAry[0];
                varFR.LoginName = reg_ret.LoginName;
                varFR.NickName = reg_ret.NickName;
                varFR.FailInfo = reg_ret.FailInfo;
                varFR.Sex = reg_ret.Sex;
            }
            // The result carries VarFastReg.Clone of the task variable rather than the variable
            // itself.
            fastRegResult.ResData = VarFastReg.Clone(varFR);

            HandleUiMessages(1, 4, fastRegResult);
        }

        /// <summary>
        /// Only failure is reported to the UI, as a modify-info reply marked unsuccessful with a
        /// fixed failure text; on success nothing is sent from here.
        /// </summary>
        public void OnTaskModify(bool success, Queue<MsgCmdItem> taskResult)
        {
            Debug.Log("OnTaskModify, *******************************");
            if (!success)
            {
                Debug.Log("OnTaskModify, timeout!");
                m_modifyInfoRes.Success = false;
                m_modifyInfoRes.FailInfo = "网络异常!";
                HandleUiMessages(Pub.MAIN_CLT2HALL, Pub.SUB_WPSERVER_MODIFY_INFO_RES, m_modifyInfoRes);
            }
        }

        public void OnTaskRegister(bool success, Queue<MsgCmdItem> taskResult)
        {
            // Starts from the task's own success flag; a register reply found below replaces it
            // with the server's verdict.
            regResult.Success = success;

            VarReg varR;
            MsgCmdItem mci;

            varR = (VarReg)MsgCmdManager.Singleton.Var;
            // Preset failure text that stays when no register reply is found in the first step.
            varR.FailInfo = string.Format("注册失败!{0}（连接服务器出错或通信超时）", Environment.NewLine);

            mci = taskResult.Dequeue();  // register
            if (mci.msgRecvAry[0] is WRServer_Register_Res)
            {
                WRServer_Register_Res reg_ret = (WRServer_Register_Res)mci.msgRecvAry[0];
                regResult.Success = reg_ret.Success;
                varR.FailInfo = reg_ret.FailInfo;
            }
            regResult.ResData = VarReg.Clone(varR);

            HandleUiMessages(1, 3, regResult);
        }

        // this is CbOnTaskDone registered in the constructor
        public void onTaskDone(bool success, Queue<MsgCmdItem> taskResult)
        {
            // Locks this instance so two task-done callbacks cannot mix their results in the
            // shared result objects.
            lock (this)
            {
                if (taskResult == null)
                    return;

                Debug.Log("==-----------------------------------==");
                Debug.Log("Task Done: {0}", success ? "OK." : "ERROR!");
                foreach (MsgCmdItem o in taskResult)
                {
                    Debug.Log("taskResult, {0}", o);
                }

                // The type of the running task variable picks the result handler; the first
                // matching type wins.
                if (MsgCmdManager.Singleton.Var is VarLogin)
                {
                    OnTaskLoginRet(success, taskResult);
                }
                else if (MsgCmdManager.Singleton.Var is VarLORSANIXGetCheckCode)
                {
                    OnTaskLORSANIXGetCheckCodeRet(success, taskResult);
                }
                else if (MsgCmdManager.Singleton.Var is VarLORSANIXGetNewPassword)
                {
                    OnTaskLORSANIXGetNewPasswordRet(success, taskResult);
                }
                else if (MsgCmdManager.Singleton.Var is VarFastReg)
                {
                    OnTaskFastRegister(success, taskResult);
                }
                else if (MsgCmdManager.Singleton.Var is VarReg)
                {
                    OnTaskRegister(success, taskResult);
                }
                else if (MsgCmdManager.Singleton.Var is VarModifyInfo)
                {
                    OnTaskModify(success, taskResult);
                }
                else if(MsgCmdManager.Singleton.Var is VarChangeTable)
                {
                    // A table-change task reports only a fixed result with code 161 and a success
                    // or failure text; the seat values were already used by the task's own steps.
                    byte errno = 161;
                    HandleUiMessages(1, 252, new SCMTaskResult(success, errno, success ? "换桌成功。" : "换桌失败！"));
                }
            }
        }
        #endregion

        
        // here should not set SeedID to UiMsg, there is no seed.
        public void FindSeatEx(byte request, byte lastRoomId=0, byte lastRoomStationId=0)
        {
            // Sends the seat request directly on the shared packer, outside any task, so no step
            // handler sees the reply.
            m_packer.SendMsg(new WP_WPServerFindSeatEx(request, lastRoomId, lastRoomStationId));
        }

        // this for CbOnConnect
        private void cbOnConnect(bool success, Pub.SocketResult errId, string dns = "", string ip_port = "")
        {
            // Only a successful connect signals MsgConnEvent; a failure leaves it unset.
            if (success)
            {
                Debug.Log("<><><>Connect To Server: '{0}' -- {1} <{2}>", dns, ip_port, errId);
                // set signal
                MsgConnEvent.Set();
            }
        }

        // actually we send struct message only
        public virtual bool SendMsg(object msgObj, int timeout = 100)
        {
            Pub.TMsgIds msgIds;
            // Messages whose type full name is not in the shared dictionary are refused with
            // false; for a registered type the method returns true once the message is handed to
            // the packer.
            if (!m_dicts.GetMsgIds(msgObj.GetType().FullName, out msgIds))
            {
                return false;
            }

            m_packer.SendMsg(msgObj);
            return true;
        }

        // non-struct
        public virtual bool SendMsgUnknown(object obj)
        {
            // Passes an arbitrary object to the packer and returns its result unchanged.
            return m_packer.SendMsgUnknown(obj);
        }

        /// <summary>
        /// Returns the packer's connect result; the uint overload below returns nothing.
        /// </summary>
        public bool Connect(string host, int port)
        {
            return m_packer.Connect(host, port);
        }

        public void Connect(uint ip, int port)
        {
            m_packer.Connect(ip, port);
        }

        public void Reconnect(
            string host,
            int port,
            CbOnConnect onConnect = null)
        {
            // The optional callback is passed straight to the packer's reconnect.
            m_packer.Reconnect(host, port, onConnect);
        }

        // for task handler testing
        public void Reconnect(uint ip, int port)
        {
            m_packer.Reconnect(ip, port);
        }

        public void Disconnect()
        {
            m_packer.Disconnect(null);
        }

        // for debuging
        public void SendData(byte[] data)
        {
            // Sends raw bytes with the full array length, so the whole array goes out.
            m_packer.SendData(data, data.Length, null);
        }

        //
        //  non-struct messages
        //

        // main handler for non-struct message, override!!!
        // and call first if you want ack msg handler to take over or be global
        virtual protected bool HandleMessagesUnknown(byte[] data, int length, int offset = 0, Pub.CMsgIds cids = null)
        {
            // Base version claims nothing, so every unknown message falls through to the UI
            // unknown-message delegates.
            return false;
        }

        // parameter of msg
        public bool SendMsgUnknownStruct(object obj, byte idMain, byte idSub)
        {
            // Sends an object with explicitly given ids instead of ids looked up in the message
            // dictionary.
            return m_packer.SendMsgUnknownStruct(obj, idMain, idSub);
        }

        // main handler for struct messages, override!!!
        // and call first if you want ack msg handler to take over or be global
        // called by common handler
        // here you are supposed to set SeedID if ther is some response to a msg
        // otherwise, AckSeedId means this is a broadcast
        virtual protected bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            // Base version returns false, so MessageHandler always passes struct messages on to
            // the UI delegate unless a subclass handles them.
            return false;
        }

        protected bool HandleMessages(Pub.CMsgIds cids, object obj)
        {
            if (cids == null) {
                return false;
            }

            // The ids are passed by reference to fields of cids, so an override that changes them
            // changes cids itself.
            return HandleMessages(ref cids.ids.idMain, ref cids.ids.idSub, ref obj);
        }


        protected virtual void OnCommandAck(Pub.TMsgIds msgIds)
        {
            // When the status object reports these ids, any running timer is disposed and the
            // event is set, releasing whatever waits on it.
            if (m_sttObj.GetStatus(msgIds))
            {
                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }

                m_mrEvent.Set();
            }
        }

        ~BaseModule()
        {
            // The finalizer disconnects the shared packer and stops the shared task, which affects
            // every instance, not just this one.
            Disconnect();
            ClearTask();
        }

        /// <summary>
        /// Status object checked by OnCommandAck and passed as state to the timer.
        /// </summary>
        protected TStatusInfo m_sttObj = new TStatusInfo();

        private void onTimeout(object statusInfo)
        {
            // Disposes the timer and clears the field so StartTimer builds a new one next time.
            m_timer.Dispose();
            m_timer = null;
            Debug.Log("time out");
        }

        void StartTimer(int seconds)
        {
            if (m_timer == null)
            {
                // The same value is used as both the due time and the period of the timer.
                m_timer = new Timer(onTimeout, m_sttObj, seconds, seconds);
            }
            else
            {
                m_timer.Change(0, seconds);
            }
        }

        /// <summary>
        /// Starts signalled and is set again by OnCommandAck when an awaited ack arrives.
        /// </summary>
        ManualResetEvent m_mrEvent = new ManualResetEvent(true);
        AutoResetEvent m_areStop = new AutoResetEvent(false);
        AutoResetEvent m_areStopOk = new AutoResetEvent(false);

        AutoResetEvent m_areResult = new AutoResetEvent(false);

        /// <summary>
        /// Singletons, so every instance sends on the same connection and looks up the same message
        /// dictionary.
        /// </summary>
        internal SyComPacker m_packer = SyComPacker.Singleton;
        internal Dicts m_dicts = Dicts.Singleton;

        /// <summary>
        /// Starts as a delegate that always returns true, so before any registration UI messages
        /// count as handled.
        /// </summary>
        protected MsgHandler m_msgHandlerUI = delegate
        {
            return true;
        };
        protected MsgHandlerUnknown m_msgHandlerUnknownUI;

        /// <summary>
        /// Entry point for all results sent to the UI; with no delegate it returns false, otherwise
        /// the delegate's return value.
        /// </summary>
        private bool HandleUiMessages(byte idMain, byte idSub, object obj)
        {
            Debug.Log("BaseModule.HandleUiMessages: m_msgHandlerUI = {0}", m_msgHandlerUI);

            if (m_msgHandlerUI != null)
            {
                return m_msgHandlerUI(idMain, idSub, obj);
            }
            return false;
        }

        /// <summary>
        /// Returns false when no unknown-message delegate is registered, so the packer sees the
        /// message as unhandled.
        /// </summary>
        private bool HandleUiMessagesUnknown(byte[] data, int length, int offset = 0, Pub.CMsgIds cids = null)
        {
            if (m_msgHandlerUnknownUI != null)
            {
                return m_msgHandlerUnknownUI(data, length, offset, cids);
            }
            return false;
        }

        /// <summary>
        /// Every incoming struct message first updates the ack status, even when a subclass or the
        /// UI handles it afterwards.
        /// </summary>
        private bool MessageHandler(byte idMain, byte idSub, object obj)
        {
            Pub.TMsgIds ids = new Pub.TMsgIds(idMain, idSub);
            OnCommandAck(ids);

            // A message handled by the subclass stops here unless the debug switch forces the UI
            // delegate to run as well.
            if (HandleMessages(ref idMain, ref idSub, ref obj) && (!Debug._alwaysCallUiMsgHandler))  // msg handled
            {
                return true;
            }
            return HandleUiMessages(idMain, idSub, obj);
        }

        private bool MessageUnknownHandler(byte[] data, int length, int offset = 0, Pub.CMsgIds cids = null)
        {
            // Same order as for struct messages: the subclass handler first, then the UI delegates
            // only if it returns false.
            if (HandleMessagesUnknown(data, length, offset, cids))  // msg handled
            {
                return true;
            }
            return HandleUiMessagesUnknown(data, length, offset, cids);
        }

        /// <summary>
        /// Stops the single task run by MsgCmdManager, which is shared by all instances.
        /// </summary>
        public void ClearTask()
        {
            MsgCmdManager.Singleton.StopTask();
        }

        private void OnConnect(bool success, Pub.SocketResult errId, string dns = "", string ip = "")
        {
        }

        public void Log(object obj)
        {
            Debug.Log(obj);
        }

        /// <summary>
        /// Reads and writes the logging switch on Debug directly, so the setting is global.
        /// </summary>
        public bool LogInfo
        {
            get { return Debug.LogInfo; }
            set { Debug.LogInfo = value; }
        }

        /// <summary>
        /// Reflects the state of the shared packer, so it is the same for every instance.
        /// </summary>
        public bool Connected
        {
            get
            {
                return m_packer.Connected;
            }
        }

        //
        // directly register
        public void SYVEVELRegister(string password = "886410")
        {
            // Connects synchronously and checks the state right after, instead of running a task;
            // no step handler or task callback is involved.
            Connect(Pub.CENTER_SERVER_HOST, Pub.CENTER_SERVER_PORT);
            if (Connected)
            {
                WRServer_Register_Custom v = new WRServer_Register_Custom(password, "", "", base_def.STATION_AnHuiDianXin);
                SendMsg(v, 100);
            }
            else
            {
                // When the connect did not succeed, the UI gets a custom-register reply built with
                // a fixed failure text and the register message ids from MsgHelper.
                HandleUiMessages(MsgHelper.mainRegister, MsgHelper.subRegisterCustomRet,
                    new WRServer_Register_Custom_Res("网络异常!"));
            }
        }

        /// <summary>
        /// Same first three steps as the login task to reach the proxy, then sends the check-code
        /// request for the mobile number; its own reply has no step handler.
        /// </summary>
        public void DoTaskLORSANIXCheckCode(string mobile, UInt16 gameId)
        {
            // The trailing true on the second connect marks it like the reconnect step in
            // DoTaskLogin, and onCmdReady fills its address because the task variable is a
            // VarLORSANIXGetCheckCode.
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Center Server
                new MsgCmdItem(new CmdConnect(Pub.CENTER_SERVER_HOST, Pub.CENTER_SERVER_PORT),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                // send (gameId) to Center Server
                new MsgCmdItem(new WCServer_Client_Request_Proxy(gameId), 
                    OnRequestProxyRet,
                    10000),

                // reconnect to proxy/center server
                new MsgCmdItem(new CmdConnect(0, 0),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT, true),

                new MsgCmdItem(new WPServer_GetCheckCode(mobile),
                    null,
                    10000),
            };

            // close connection first
            m_packer.Disconnect(null);

            // clear ack queue
            MsgAckQueue.Singleton.Clear();

            // => MsgCmdManager.Singleton.CbOnTaskDone
            MsgCmdManager.Singleton.RunTask(cmdAry, new VarLORSANIXGetCheckCode(), true);
        }

        /// <summary>
        /// Follows the same proxy steps as DoTaskLORSANIXCheckCode, then sends the mobile number
        /// and check code; onTaskDone reports only a failed outcome to the UI.
        /// </summary>
        public void DoTaskLORSANIXGetNewPassword(string mobile, string checkCode, UInt16 gameId)
        {
            MsgCmdItem[] cmdAry = new MsgCmdItem[]
            {
                // connect to Center Server
                new MsgCmdItem(new CmdConnect(Pub.CENTER_SERVER_HOST, Pub.CENTER_SERVER_PORT),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT),

                // send (gameId) to Center Server
                new MsgCmdItem(new WCServer_Client_Request_Proxy(gameId), 
                    OnRequestProxyRet,
                    10000),

                // reconnect to proxy/center server
                new MsgCmdItem(new CmdConnect(0, 0),
                    null,
                    10000,
                    MsgCmdItem.CmdType.CMD_CONNECT, true),

                new MsgCmdItem(new WPServer_GetNewPassword(mobile, checkCode, base_def.STATION_AnHuiYiDong),
                    null,
                    10000),
            };

            // close connection first
            m_packer.Disconnect(null);

            // clear ack queue
            MsgAckQueue.Singleton.Clear();

            // => MsgCmdManager.Singleton.CbOnTaskDone
            MsgCmdManager.Singleton.RunTask(cmdAry, new VarLORSANIXGetNewPassword(), true);
        }

        /// <summary>
        /// Uses the user id stored in HallLogic's own user info, so it depends on that info being
        /// filled before chat is sent.
        /// </summary>
        public bool SendUserChat(string strDat)
        {
            return SendMsg(new WPServer_HALL_UserChat(HallLogic.m_selfinfo.dwUserID,strDat,0,0,0), 100);
        }

        /// <summary>
        /// Like the sends below, this ignores the result of SendMsg, so an unregistered message
        /// type is dropped without notice.
        /// </summary>
        public void SendClickWealthBox(UInt16 gameID, UInt16 roomID, UInt32 serverID, UInt32 userID)
        {
            SendMsg(new WPServer_ClickWealthBox(gameID, roomID, serverID, userID));
        }

        /// <summary>
        /// Forwards the fields unchanged into a prize-fetch request sent on the shared connection.
        /// </summary>
        public void SendFetchPrise(UInt32 userId, Int64 askID, PRISE_CATEGORY category, PRISE_ITEM priseType, Int32 priseNum)
        {
            SendMsg(new WPServer_FetchPrise(userId, askID, category, priseType, priseNum));
        }

        public void SendUserPropReq(int reserved)
        {
            SendMsg(new WPServer_UserItemReq(reserved));
        }

        /// <summary>
        /// The two further fields of the use-item request are always sent as 0.
        /// </summary>
        public void SendUseItemReq(int itemId)
        {
            SendMsg(new WPServer_UseItemReq(itemId, 0, 0));
        }
    }
}
