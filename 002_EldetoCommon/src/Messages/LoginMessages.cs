using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    // Center / proxy / hall login messages. Strings are GB18030 in zero-padded fixed buffers.

    /// <summary>
    /// Asks the center server for the proxy of a game.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WCServer_Client_Request_Proxy
    {
        public ushort wGameID;

        public WCServer_Client_Request_Proxy(ushort gameId)
        {
            wGameID = gameId;
        }
    }

    /// <summary>
    /// The proxy to connect to next; localIP is in host order (127.0.0.1 = 0x7F000001).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WCServer_Client_Request_Proxy_Ret
    {
        public int iRes;
        public uint localIP;
        public ushort localPort;

        public bool Success
        {
            get { return iRes == 0; }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_CONNECT_MS
    {
        public int iRequest;

        public WPServer_CONNECT_MS(int request)
        {
            iRequest = request;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ProxyReg_Ret
    {
        public int iRes;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_CheckHallVer
    {
        public uint dwSoftID;
        public uint dwHallVer;

        public WPServer_CheckHallVer(uint softId, uint hallVer)
        {
            dwSoftID = softId;
            dwHallVer = hallVer;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_CheckHallVer_Ret
    {
        public int iRes;
    }

    /// <summary>
    /// Login request. wLoginWay carries LOGIN_TYPE_VISITOR for a visitor and
    /// LOGIN_TYPE_MB_CK_CODE when a mobile check code is included.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Login
    {
        public const ushort LOGIN_TYPE_VISITOR = 0x0040;
        public const ushort LOGIN_TYPE_MB_CK_CODE = 0x0400;

        public ushort wLoginWay;
        public fixed byte szName[base_def.USERINFO_ID_LEN];
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public fixed byte szCheckCode[base_def.BIND_CODE_LEN];

        public WPServer_Login(string name, string psw, bool visitor, string bindcode)
        {
            wLoginWay = 0;
            if (visitor)
            {
                wLoginWay |= LOGIN_TYPE_VISITOR;
            }
            if (!string.IsNullOrEmpty(bindcode))
            {
                wLoginWay |= LOGIN_TYPE_MB_CK_CODE;
            }
            Name = name;
            Password = psw;
            CheckCode = bindcode;
        }

        public string Name
        {
            get { fixed (byte* p = szName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }

        public string Password
        {
            get { fixed (byte* p = szPassword) { return MsgBuf.GetString(p, base_def.USERINFO_PSW_LEN); } }
            set { fixed (byte* p = szPassword) { MsgBuf.SetString(p, base_def.USERINFO_PSW_LEN, value); } }
        }

        public string CheckCode
        {
            get { fixed (byte* p = szCheckCode) { return MsgBuf.GetString(p, base_def.BIND_CODE_LEN); } }
            set { fixed (byte* p = szCheckCode) { MsgBuf.SetString(p, base_def.BIND_CODE_LEN, value); } }
        }
    }

    /// <summary>
    /// Login reply. iRes 0 is success, -1 a refusal explained by FailInfo, 1..6 the refusals
    /// the login screen knows; dwRetVal bits ask for more (bit 128: mobile check, FailInfo
    /// then holds "uid,mobile").
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Login_Ret
    {
        public enum _RES
        {
            RES_FAIL = -1,
            RES_SUCEESS = 0,
        }

        public enum _RES2
        {
        }

        public int iRes;
        public uint dwRetVal;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public bool Success
        {
            get { return iRes == (int)_RES.RES_SUCEESS; }
        }

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// The logged-in user. bSex 1 is male.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Login_UserData
    {
        public uint _userID;
        public uint serverID;
        public uint userID;
        public byte bSex;
        public byte bType;
        public byte userLogo;
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        public uint lTotalTime;
        public long eBankMoney;
        public int eGold;
        public ushort wSort;
        public fixed byte bySerialNumberJY[base_def.SERIAL_NUMBER_LEN];

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }
    }

    /// <summary>
    /// A game server (room) of the server list; wActID is its server id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ServerNode
    {
        public enum EMoneyType
        {
            CND_MONEY = 0,  // coins
            CY_MONEY = 1,   // gold
        }

        /// <summary>
        /// wFlagId bits: a room played for score (kept for table changes), a room played for gold.
        /// </summary>
        public const ushort FLAG_SCORE_ROOM = 0x0001;
        public const ushort FLAG_CY_MONEY = 0x0002;

        public ushort wActID;
        public ushort wGameID;
        public ushort wFlagId;
        public ushort wUsers;
        public ushort wMaxUsers;
        public uint dwIP;
        public uint dwPort;
        public fixed byte szServerName[base_def._SERVER_NAME_LEN];

        public string ServerName
        {
            get { fixed (byte* p = szServerName) { return MsgBuf.GetString(p, base_def._SERVER_NAME_LEN); } }
            set { fixed (byte* p = szServerName) { MsgBuf.SetString(p, base_def._SERVER_NAME_LEN, value); } }
        }

        public string ServerIpPort
        {
            get { return Utils.IpString(dwIP) + ":" + dwPort; }
        }

        public bool ScoreRoom
        {
            get { return (wFlagId & FLAG_SCORE_ROOM) != 0; }
        }

        public EMoneyType GetMoneyType(ushort flagId)
        {
            return (flagId & FLAG_CY_MONEY) != 0 ? EMoneyType.CY_MONEY : EMoneyType.CND_MONEY;
        }
    }

    /// <summary>
    /// Room list: count ServerNode records in listInfo (write them with MsgBuf.PutItems).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ServerListRet
    {
        public int count;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];
    }

    /// <summary>
    /// The level (1..3) of a room.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ServerNodeEX
    {
        public ushort wServerID;
        public int Level;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ServerListEXRet
    {
        public byte byNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];

        public List<ServerNodeEX> Items
        {
            get { fixed (byte* p = listInfo) { return StructItemHelper<ServerNodeEX>.GetItems(p, byNum, base_def.CONST_LISTBUF_LEN); } }
            set { fixed (byte* p = listInfo) { byNum = (byte)MsgBuf.PutItems(p, base_def.CONST_LISTBUF_LEN, value); } }
        }
    }

    /// <summary>
    /// The player's money and record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_YourGameData22
    {
        public long lScore;
        public int eMoney;
        public long eBankValue;
        public int lTotal;
        public int lWin;
        public int lLose;
        public byte bRunAway;
        public byte bLimitIP;
        public byte bCut;
        public int lMinScore;
        public ushort wDifScore;
        public byte bHasBankPsw;
        public byte bMaxCut;
        public ushort wMinNetSpeed;
        public byte bMaxRunAway;
        public uint dwBeginExperience;
        public uint dwDegree;
        public uint wThisExperience;
        public uint wCurrExperience;
        public int iCharms;
        public int iReliveTime;
    }

    /// <summary>
    /// Money limits of a room (a limit of 0 or less leaves that side open).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ST_GameScoreLimit
    {
        public ushort wServerID;
        public int iLowLimit;
        public int iHighLimit;
    }

    /// <summary>
    /// Room limits: wUserNum ST_GameScoreLimit records in listInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ScoreLimit
    {
        public ushort wUserNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];
    }
}
