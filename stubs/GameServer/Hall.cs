// Stand-in for the game's center, proxy, register and hall servers: accounts and the hall's answers.
using System;
using System.Collections;
using System.Collections.Generic;
using Eldeto.Common;

namespace EldetoServer
{
    public class Account
    {
        public uint Uid;
        public string Name, Password, Nick, Mobile = "";
        public byte Sex = 1;
        public int Coins;
        public int Wins, Games;
        // the login prize: day 1..6 of the run of days, taken today or not, the offer's id
        public int PrizeDay = 1;
        public bool PrizeTaken;
        public DateTime PrizeDate = DateTime.Today;
        public long PrizeAskId;
        // the treasure box: seconds played towards it, since when a hand is running, the offer's id
        public double BoxPlayed;
        public DateTime BoxFrom = DateTime.MinValue;
        public long BoxAskId;
    }

    /// <summary>
    /// Accounts in memory and the answers of the center, proxy, register and hall servers.
    /// </summary>
    public class Hall
    {
        public const int NewCoins = 20000;
        /// <summary>The treasure box opens after this many seconds of play and holds BoxPrize coins.</summary>
        public const int BoxSeconds = 300, BoxPrize = 1000;
        public static readonly int[] LoginPrizes = { 1500, 2500, 3500, 5000, 8000, 12000 };
        static readonly string[] RoomNames = { "新手场", "中级场", "高级场" };

        readonly Server server;
        readonly List<Account> accounts = new List<Account>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        readonly Random rnd = new Random();
        uint nextUid = 10001;
        long nextAskId = 1;

        public Hall(Server server)
        {
            this.server = server;
            server.On<WCServer_Client_Request_Proxy>(OnRequestProxy);
            server.On<WPServer_CONNECT_MS>((c, m) => c.Send(new WPServer_ProxyReg_Ret()));
            server.On<WPServer_CheckHallVer>((c, m) => c.Send(new WPServer_CheckHallVer_Ret { iRes = m.dwSoftID == base_def.SORT_ID && m.dwHallVer == 1206070 ? 0 : 1 }));
            server.On<WPServer_Login>(OnLogin);
            server.On<WRServer_Register>(OnRegister);
            server.On<WRServer_Register_TGIDFast>(OnFastRegister);
            server.On<WPServer_Modify_Info>(OnModifyInfo);
            server.On<WPServer_GetCheckCode>(OnGetCheckCode);
            server.On<WPServer_GetNewPassword>(OnGetNewPassword);
            server.On<WPServer_Bind_Mobile_Req>(OnBindMobile);
            server.On<WPServer_Get_JettonMoney>(OnGetMoney);
            server.On<WPServer_Req_GameUser_Num>(OnGetUserNum);
            server.On<WPServer_ReqLoginPriseInfo>((c, m) => SendLoginPrize(c, Find(m.dwUserID)));
            server.On<WPServer_FetchPrise>((c, m) => FetchPrize(c, m.dwUserID, m.lAskID, m.iCategory, m.iPriseType, m.iPriseNum));
            server.On<WPServer_FetchPriseAck>((c, m) => FetchPrize(c, m.dwUserID, m.lAskID, m.iCategory, m.iPriseType, m.iPriseNum));
            server.On<WPServer_ClickWealthBox>(OnClickWealthBox);
            server.On<WPServer_CONNECT_GS_SIMPLE>(OnConnectGameServer);
            server.On<WPServer_HallLogin>(OnHallLogin);
        }

        /// <summary>Adds an account (a guest, a registered or a test account); mobile "" means none bound.</summary>
        public Account AddAccount(string name, string password, string nick = null, byte sex = 1, int coins = NewCoins, string mobile = "")
        {
            lock (accounts)
            {
                Account a = new Account { Uid = nextUid++, Name = name, Password = password, Nick = nick ?? name, Sex = sex, Coins = coins, Mobile = mobile ?? "" };
                accounts.Add(a);
                return a;
            }
        }

        /// <summary>The account of a login name, or of a bound mobile number.</summary>
        public Account Find(string name)
        {
            lock (accounts)
                return accounts.Find(a => a.Name == name) ?? accounts.Find(a => a.Mobile.Length > 0 && a.Mobile == name);
        }

        public Account Find(uint uid)
        {
            lock (accounts)
                return accounts.Find(a => a.Uid == uid);
        }

        /// <summary>The check code last sent to a phone number, or null.</summary>
        public string CheckCode(string mobile)
        {
            lock (codes)
            {
                string code;
                return codes.TryGetValue(mobile, out code) ? code : null;
            }
        }

        string NewCheckCode(string mobile)
        {
            string code;
            lock (codes)
                codes[mobile] = code = rnd.Next(100000, 1000000).ToString();
            Console.Out.WriteLine("check code for {0}: {1}", mobile, code);
            return code;
        }

        bool UseCheckCode(string mobile, string code)
        {
            lock (codes)
                return !string.IsNullOrEmpty(code) && CheckCode(mobile) == code && codes.Remove(mobile);
        }

        void OnRequestProxy(Connection c, WCServer_Client_Request_Proxy m)
        {
            c.Send(new WCServer_Client_Request_Proxy_Ret { iRes = m.wGameID == Tables.GameId ? 0 : 1, localIP = 0x7F000001, localPort = (ushort)server.Port });
        }

        void OnLogin(Connection c, WPServer_Login m)
        {
            Account a = Find(m.Name);
            WPServer_Login_Ret ret = new WPServer_Login_Ret();
            if (a == null)
            {
                ret.iRes = 1;
                ret.FailInfo = "帐号不存在";
            }
            else if (a.Password != m.Password)
            {
                ret.iRes = 2;
                ret.FailInfo = "密码错误";
            }
            else if (a.Mobile.Length > 0 && m.Name != a.Mobile && m.CheckCode.Length == 0)
            {
                // the account is bound to a mobile: the security check
                ret.iRes = (int)WPServer_Login_Ret._RES.RES_FAIL;
                ret.dwRetVal = 128;
                ret.FailInfo = a.Uid + "," + a.Mobile;
            }
            else if (a.Mobile.Length > 0 && m.Name != a.Mobile && !UseCheckCode(a.Mobile, m.CheckCode))
            {
                ret.iRes = (int)WPServer_Login_Ret._RES.RES_FAIL;
                ret.FailInfo = "验证码错误";
            }
            WPServer_Login_UserData user = new WPServer_Login_UserData();
            if (ret.iRes != 0)
            {
                // the login step waits for both replies
                c.Send(ret);
                c.Send(user);
                return;
            }
            c.Account = a;
            NextPrizeDay(a);
            user._userID = user.userID = a.Uid;
            // a hand left by a lost connection: the client enters that room again at once
            user.serverID = (uint)server.Tables.AwayRoom(a);
            user.bSex = a.Sex;
            user.NickName = a.Nick;
            user.wSort = base_def.SORT_ID;
            c.Send(ret);
            c.Send(user);
            WPServer_ServerListRet list = new WPServer_ServerListRet();
            List<ServerNode> nodes = new List<ServerNode>();
            List<ServerNodeEX> levels = new List<ServerNodeEX>();
            for (int i = 0; i < RoomNames.Length; i++)
            {
                ServerNode n = new ServerNode();
                n.wActID = (ushort)(i + 1);
                n.wGameID = Tables.GameId;
                n.wFlagId = ServerNode.FLAG_SCORE_ROOM;
                n.wUsers = (ushort)server.Tables.Players(i + 1);
                n.wMaxUsers = 400;
                // every room lives on this listener; the loopback address 127.0.0.<room> tells them apart
                n.dwIP = 0x7F000000u + (uint)(i + 1);
                n.dwPort = (uint)server.Port;
                n.ServerName = RoomNames[i];
                nodes.Add(n);
                levels.Add(new ServerNodeEX { wServerID = n.wActID, Level = i + 1 });
            }
            unsafe { list.count = MsgBuf.PutItems(list.listInfo, base_def.CONST_LISTBUF_LEN, nodes); }
            c.Send(list);
            WPServer_ServerListEXRet ex = new WPServer_ServerListEXRet();
            ex.Items = levels;
            c.Send(ex);
            SendGameData(c, a);
        }

        public void SendGameData(Connection c, Account a)
        {
            c.Send(new WPServer_YourGameData22 { eMoney = a.Coins, lTotal = a.Games, lWin = a.Wins, lLose = a.Games - a.Wins });
        }

        void OnRegister(Connection c, WRServer_Register m)
        {
            WRServer_Register_Res res = new WRServer_Register_Res();
            if (m.LoginName.Length == 0 || m.Password.Length == 0)
            {
                res.iRes = 1;
                res.FailInfo = "帐号和密码不能为空";
            }
            else if (Find(m.LoginName) != null)
            {
                res.iRes = 2;
                res.FailInfo = "帐号已存在";
            }
            else
                AddAccount(m.LoginName, m.Password, m.NickName.Length > 0 ? m.NickName : m.LoginName, m.bSex);
            c.Send(res);
        }

        /// <summary>A guest account (name GOLD&lt;uid&gt;) with the password the request carries.</summary>
        void OnFastRegister(Connection c, WRServer_Register_TGIDFast m)
        {
            WRServer_Register_TGIDFast_Res res = new WRServer_Register_TGIDFast_Res();
            if (m.Password.Length == 0)
            {
                res.iRes = 1;
                res.FailInfo = "密码不能为空";
            }
            else
            {
                Account a;
                lock (accounts)
                {
                    a = AddAccount("", m.Password);
                    // a guest's name and nickname both start with GOLD, which is what lets RegisterInfo edit them
                    a.Name = a.Nick = "GOLD" + a.Uid;
                }
                res.LoginName = a.Name;
                res.NickName = a.Nick;
                res.Sex = true;
            }
            c.Send(res);
        }

        void OnModifyInfo(Connection c, WPServer_Modify_Info m)
        {
            Account a = Find(m.dwUserID);
            WPServer_Modify_Info_Res res = new WPServer_Modify_Info_Res();
            lock (accounts)
            {
                Account other = m.LoginName.Length > 0 ? Find(m.LoginName) : null;
                if (a == null)
                {
                    res.iRes = 1;
                    res.FailInfo = "帐号不存在";
                }
                else if (a.Password != m.OldPassword)
                {
                    res.iRes = 2;
                    res.FailInfo = "原密码错误";
                }
                else if (other != null && other != a)
                {
                    res.iRes = 3;
                    res.FailInfo = "帐号已存在";
                }
                else if (m.LoginName.Length > 0 && (!a.Name.StartsWith("GOLD") || m.LoginName.StartsWith("GOLD")))
                {
                    // a guest's GOLD* name is changed once, to a name of his own
                    res.iRes = 4;
                    res.FailInfo = "帐号不能修改";
                }
                else
                {
                    if (m.LoginName.Length > 0) a.Name = m.LoginName;
                    if (m.NickName.Length > 0) a.Nick = m.NickName;
                    if (m.Password.Length > 0) a.Password = m.Password;
                    a.Sex = m.bSex;
                }
            }
            c.Send(res);
        }

        static bool IsMobile(string s)
        {
            return s.Length == 11 && s[0] == '1' && s.TrimStart("0123456789".ToCharArray()).Length == 0;
        }

        void OnGetCheckCode(Connection c, WPServer_GetCheckCode m)
        {
            if (!IsMobile(m.Mobile))
            {
                c.Send(new WPServer_GetCheckCode_Res("手机号码不符合规则", false));
                return;
            }
            NewCheckCode(m.Mobile);
            c.Send(new WPServer_GetCheckCode_Res("", true));
        }

        /// <summary>Sets a new password for the account of the phone (made on first use, named after the number).</summary>
        void OnGetNewPassword(Connection c, WPServer_GetNewPassword m)
        {
            if (!UseCheckCode(m.Mobile, m.CheckCode))
            {
                c.Send(new WPServer_GetNewPassword_Res("验证码错误", false));
                return;
            }
            Account a;
            lock (accounts)
                a = Find(m.Mobile) ?? AddAccount(m.Mobile, "", "手机用户" + m.Mobile.Substring(7), 1, NewCoins, m.Mobile);
            a.Password = rnd.Next(100000, 1000000).ToString();
            Console.Out.WriteLine("new password for {0}: {1}", m.Mobile, a.Password);
            WPServer_GetNewPassword_Res res = new WPServer_GetNewPassword_Res("", true);
            res.Password = a.Password;
            c.Send(res);
        }

        /// <summary>Op 80 sends a check code to the account's bound mobile; any other op binds the mobile with its code.</summary>
        void OnBindMobile(Connection c, WPServer_Bind_Mobile_Req m)
        {
            Account a = Find(m.dwUserID);
            WPServer_Bind_Mobile_Resp res = new WPServer_Bind_Mobile_Resp();
            if (a == null)
                res.ResultInfo = "帐号不存在";
            else if (m.byOP == 80)
            {
                if (a.Mobile.Length > 0 && a.Mobile == m.Mobile)
                {
                    NewCheckCode(m.Mobile);
                    res.bSuccess = 1;
                }
                else
                    res.ResultInfo = "手机号码与帐号不符";
            }
            else if (IsMobile(m.Mobile) && UseCheckCode(m.Mobile, m.VerifyCode))
            {
                a.Mobile = m.Mobile;
                res.bSuccess = 1;
            }
            else
                res.ResultInfo = "验证码错误";
            c.Send(res);
        }

        void OnGetMoney(Connection c, WPServer_Get_JettonMoney m)
        {
            Account a = Find(m.dwUserID);
            c.Send(new WPServer_Res_JettonMoney { iRes = a == null ? 1 : 0, iJettonMoney = a == null ? 0 : a.Coins });
        }

        void OnGetUserNum(Connection c, WPServer_Req_GameUser_Num m)
        {
            int n = 0;
            foreach (Connection o in server.Connections)
                if (o.Account != null)
                    n++;
            c.Send(new WPServer_Resp_GameUser_Num { wUserNum = (ushort)n });
        }

        static void NextPrizeDay(Account a)
        {
            if (a.PrizeDate == DateTime.Today)
                return;
            // the next day of a run after a day with the prize taken, else the run starts again
            a.PrizeDay = a.PrizeTaken && a.PrizeDate == DateTime.Today.AddDays(-1) ? a.PrizeDay % LoginPrizes.Length + 1 : 1;
            a.PrizeTaken = false;
            a.PrizeDate = DateTime.Today;
        }

        /// <summary>The login prize list: today's day to take (after the units before, if any), or lAskID 0 when it was taken.</summary>
        public void SendLoginPrize(Connection c, Account a, params object[] before)
        {
            WPServer_RespLoginPriseInfo res = new WPServer_RespLoginPriseInfo();
            if (a != null && !a.PrizeTaken)
            {
                a.PrizeAskId = nextAskId++;
                res.lAskID = a.PrizeAskId;
                res.dwUserID = a.Uid;
                LoginAwardRespUnit unit = new LoginAwardRespUnit { category = (int)PRISE_CATEGORY.PRISE_CATEGORY_LOGIN, atype = (int)PRISE_ITEM.PRISE_ITEM_COIN, focusday = a.PrizeDay };
                for (int i = 0; i < LoginPrizes.Length; i++)
                    unit.Items.Add(new PriseCfgVal { iValue = LoginPrizes[i], Accepted = i < a.PrizeDay - 1 });
                res.Items = new ArrayList(before) { unit };
            }
            c.Send(res);
        }

        void FetchPrize(Connection c, uint uid, long askId, int category, int type, int num)
        {
            Account a = Find(uid);
            WPServer_FetchPriseResp res = new WPServer_FetchPriseResp { iPriseType = type, iPriseNum = num };
            bool box = category == (int)PRISE_CATEGORY.PRISE_CATEGORY_WEALTH_BOX;
            if (a == null || askId != (box ? a.BoxAskId : a.PrizeAskId) || type != (int)PRISE_ITEM.PRISE_ITEM_COIN)
                res.iResult = 1;
            else if (box ? BoxLeft(a) > 0 : a.PrizeTaken)
                res.iResult = 2;
            else if (num != (box ? BoxPrize : LoginPrizes[a.PrizeDay - 1]))
                res.iResult = 3;
            else
            {
                lock (a)
                {
                    if (box)
                    {
                        a.BoxPlayed = 0;
                        a.BoxAskId = 0;
                        if (a.BoxFrom != DateTime.MinValue)
                            a.BoxFrom = DateTime.Now;
                    }
                    else
                        a.PrizeTaken = true;
                    a.Coins += num;
                }
            }
            c.Send(res);
        }

        /// <summary>Seconds of play the treasure box still needs.</summary>
        public int BoxLeft(Account a)
        {
            lock (a)
                return Math.Max(0, (int)Math.Ceiling(BoxSeconds - a.BoxPlayed - (a.BoxFrom != DateTime.MinValue ? (DateTime.Now - a.BoxFrom).TotalSeconds : 0)));
        }

        /// <summary>The box counts while a hand is running.</summary>
        public void BoxRun(Account a, bool running)
        {
            lock (a)
            {
                if (running && a.BoxFrom == DateTime.MinValue)
                    a.BoxFrom = DateTime.Now;
                else if (!running && a.BoxFrom != DateTime.MinValue)
                {
                    a.BoxPlayed += (DateTime.Now - a.BoxFrom).TotalSeconds;
                    a.BoxFrom = DateTime.MinValue;
                }
            }
        }

        void OnClickWealthBox(Connection c, WPServer_ClickWealthBox m)
        {
            Account a = Find(m.dwUserID);
            WPServer_WealthBoxResp res = new WPServer_WealthBoxResp { dwUserID = m.dwUserID, iCategory = (int)PRISE_CATEGORY.PRISE_CATEGORY_WEALTH_BOX, iPriseType = (int)PRISE_ITEM.PRISE_ITEM_COIN, iPriseNum = BoxPrize, iTimeRemain = 990000 };
            if (a != null)
            {
                lock (a)
                    if (a.BoxAskId == 0)
                        a.BoxAskId = nextAskId++;
                res.lAskID = a.BoxAskId;
                res.iTimeRemain = BoxLeft(a);
            }
            c.Send(res);
        }

        /// <summary>Entering a room: the room (level) is the last byte of the node's loopback address.</summary>
        void OnConnectGameServer(Connection c, WPServer_CONNECT_GS_SIMPLE m)
        {
            int room = (int)(m.m_dwIP & 0xFF);
            bool ok = c.Account != null && m.m_dwIP >> 8 == 0x7F0000 && room >= 1 && room <= RoomNames.Length && m.m_dwPort == server.Port && m.m_wGameID == Tables.GameId;
            c.Send(new WPServer_CONNECT_GS_Simple_Ret { iRes = ok ? 0 : 1 });
            if (!ok)
            {
                c.Send(new WPServer_ComeInRoomFail());
                return;
            }
            c.Room = room;
            c.Send(new WPServer_Hal_ServerInfo21 { iMaxRooms = 255 });
        }

        void OnHallLogin(Connection c, WPServer_HallLogin m)
        {
            Account a = c.Account;
            if (a == null || c.Room == 0 || a.Uid != m._userID || a.Name != m.Name && a.Mobile != m.Name || a.Password != m.Password)
            {
                WPServer_HallLogin_Ret ret = new WPServer_HallLogin_Ret { iRes = 1 };
                ret.FailInfo = "帐号或密码错误";
                c.Send(ret);
                return;
            }
            Table back = server.Tables.Rejoin(c);
            if (back == null && a.Coins < HttpStandIn.Levels[c.Room - 1][2])
            {
                c.Send(new WPServer_ComeInRoomFail21 { bShowChargeDialog = 1 });
                return;
            }
            SendGameData(c, a);
            // the player's seat: a table and station while he is in a hand (re-entry), else none
            WPServer_Hall_UserData22 data = new WPServer_Hall_UserData22();
            WPServer_Hall_UserData22_Node node = new WPServer_Hall_UserData22_Node { _userID = a.Uid, roomID = back == null ? (ushort)0 : back.Number, roomStation = back == null ? (byte)0 : Table.Station };
            unsafe { data.bSize = (byte)MsgBuf.PutItems(data.dataInfo, base_def.CONST_LISTBUF_LEN, new[] { node }); }
            c.Send(data);
            c.Send(new WPServer_HallLogin_Ret());
            if (back != null)
                c.Send(new WP_WPServe_CutUser_Return { roomID = back.Number, roomStation = Table.Station });
        }
    }
}
