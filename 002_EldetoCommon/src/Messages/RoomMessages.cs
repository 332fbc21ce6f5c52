using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    // Hall and room messages: coins, online count, entering a game server, seats, notices.
    // Stations (seats) count from 1; 0 means none.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Get_JettonMoney
    {
        public uint dwUserID;
        public ushort wGameID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Res_JettonMoney
    {
        public int iRes;
        public int iJettonMoney;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Req_GameUser_Num
    {
        public ushort wGameID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Resp_GameUser_Num
    {
        public int iRes;
        public ushort wUserNum;
    }

    /// <summary>
    /// Asks to enter the game server at m_dwIP:m_dwPort (host order).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_CONNECT_GS_SIMPLE
    {
        public uint m_dwIP;
        public uint m_dwPort;
        public ushort m_wGameID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_CONNECT_GS_Simple_Ret
    {
        public int iRes;
    }

    /// <summary>
    /// The game server's rules; its arrival starts the login to the game server.
    /// byGameFeeMethod 1 or 3 charges sOnlineTimeFee per sLowLimitOnlineTime seconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hal_ServerInfo21
    {
        public int iMaxRooms;
        public float fGameFeePerSecond;
        public short sLowLimitOnlineTime;
        public byte byGameFeeMethod;
        public short sOnlineTimeFee;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hal_ServerInfoEX
    {
        public int iMaxUsers;
        public int iMinUsers;
    }

    /// <summary>
    /// Login to the game server with the user's data from the hall login.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_HallLogin
    {
        public uint _userID;
        public uint serverID;
        public uint userID;
        public fixed byte szName[base_def.USERINFO_ID_LEN];
        public fixed byte szPassword[base_def.USERINFO_PSW_LEN];
        public byte userLogo;
        public fixed byte bySerialNumberJY[base_def.SERIAL_NUMBER_LEN];
        public byte byClientVer;
        public ushort wSort;
        public uint dwRight;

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

        public byte[] SerialNumberJY
        {
            get { fixed (byte* p = bySerialNumberJY) { return Utils.CopyBytes(p, base_def.SERIAL_NUMBER_LEN); } }
            set { fixed (byte* p = bySerialNumberJY) { Utils.CopyBytes(value, p, base_def.SERIAL_NUMBER_LEN); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_HallLogin_Ret
    {
        public int iRes;
        public fixed byte szFailInfo[base_def.LOGIN_ERROR_INFO_LEN];

        public string FailInfo
        {
            get { fixed (byte* p = szFailInfo) { return MsgBuf.GetString(p, base_def.LOGIN_ERROR_INFO_LEN); } }
            set { fixed (byte* p = szFailInfo) { MsgBuf.SetString(p, base_def.LOGIN_ERROR_INFO_LEN, value); } }
        }
    }

    /// <summary>
    /// Where a user sits (roomID = table); the player's own node with both above 0 means
    /// a game to re-enter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hall_UserData22_Node
    {
        public uint _userID;
        public ushort roomID;
        public byte roomStation;
    }

    /// <summary>
    /// bSize WPServer_Hall_UserData22_Node records in dataInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hall_UserData22
    {
        public byte bSize;
        public fixed byte dataInfo[base_def.CONST_LISTBUF_LEN];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hal_RequestType
    {
        public int iType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hal_RespondType
    {
        public int iType;
    }

    /// <summary>
    /// Asks for a seat: byRequest is an OP value, the last table and station are the ones to leave.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServerFindSeatEx
    {
        public static class OP
        {
            public const byte EM_FIND_SEAT = 1;
            public const byte EM_CHANGE_SEAT = 2;
        }

        public byte byRequest;
        public byte byLastRoomID;
        public byte byLastRoomStation;

        public WP_WPServerFindSeatEx(byte request, byte lastRoomId, byte lastRoomStation)
        {
            byRequest = request;
            byLastRoomID = lastRoomId;
            byLastRoomStation = lastRoomStation;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServerFindSeatRes
    {
        public byte byRoomID;
        public byte byRoomStation;
    }

    /// <summary>
    /// Number of users at the table (4 is full).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_MSG_ID_TableUSer_EX
    {
        public ushort wUserNum;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ST_Simple_TableUser_EX
    {
        public uint userID;
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }
    }

    /// <summary>
    /// Sits down at table roomID, station roomStation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServer_ComeInRoom
    {
        public ushort roomID;
        public byte roomStation;
    }

    /// <summary>
    /// A user sat down at a table; the player's own one opens the game. bSex 1 is male,
    /// bRunAway a percentage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServe_UserComeInRoomEX
    {
        public uint _userID;
        public ushort roomID;
        public byte roomStation;
        public fixed byte szNickName[base_def.USERINFO_ID_LEN];
        public byte bSex;
        public int Money;
        public uint dwWinNum;
        public uint dwTotalNum;
        public byte bRunAway;

        public string NickName
        {
            get { fixed (byte* p = szNickName) { return MsgBuf.GetString(p, base_def.USERINFO_ID_LEN); } }
            set { fixed (byte* p = szNickName) { MsgBuf.SetString(p, base_def.USERINFO_ID_LEN, value); } }
        }
    }

    /// <summary>
    /// Leaves the table (to change it, or for good).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_RoomLeft
    {
        public enum _TYPE
        {
            Normal = 0,
            OnlyForChangTable = 1,
        }

        public byte byType;

        public WPServer_RoomLeft(_TYPE type)
        {
            byType = (byte)type;
        }
    }

    /// <summary>
    /// The player has left the table (or was sent away).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_YouLeftRoom
    {
    }

    /// <summary>
    /// Sent away from the table for too little money.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_YouLeftRoom_Score
    {
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ComeInRoomFail
    {
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ComeInRoomFail21
    {
        public byte bShowChargeDialog;
    }

    /// <summary>
    /// The table and station of a game the player was cut from, to re-enter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServe_CutUser_Return
    {
        public ushort roomID;
        public byte roomStation;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServe_User_CutGameServer
    {
        public byte byRequest;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServe_User_CutGameServer_Ret
    {
        public byte byRes;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServer_Hint_Msg
    {
        public fixed byte szHint[base_def._STR_LEN];

        public string HintString
        {
            get { fixed (byte* p = szHint) { return MsgBuf.GetString(p, base_def._STR_LEN); } }
            set { fixed (byte* p = szHint) { MsgBuf.SetString(p, base_def._STR_LEN, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServer_Hint_Msg_Ex
    {
        public fixed byte szHint[base_def._STR_LEN21];

        public string HintString
        {
            get { fixed (byte* p = szHint) { return MsgBuf.GetString(p, base_def._STR_LEN21); } }
            set { fixed (byte* p = szHint) { MsgBuf.SetString(p, base_def._STR_LEN21, value); } }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_Bank_Server_Cut
    {
        public byte byCutType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServer_UserLeft
    {
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServer_UserLeftRoom
    {
        public uint _userID;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WP_WPServerUpdateScoreMoney
    {
        public uint _userID;
        public int eMoney;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Room_OnlineFee
    {
        public short sRoundOnlineNum;
        public short sTotalOnlineNum;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Room_GameFee
    {
        public int iRoundGameFee;
        public int iRoundGameTime;
        public int iTotalGameFee;
        public int iTotalGameTime;
    }

    /// <summary>
    /// A server notice; dwServerID 0 is for every server, byChatArea 1-2 a pop-up, 3-4 a dialog.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Message
    {
        public uint dwServerID;
        public byte byChatArea;
        public fixed byte szTextMsg[base_def.CHAT_DATA_LEN];

        public string TextMsg
        {
            get { fixed (byte* p = szTextMsg) { return MsgBuf.GetString(p, base_def.CHAT_DATA_LEN); } }
            set { fixed (byte* p = szTextMsg) { MsgBuf.SetString(p, base_def.CHAT_DATA_LEN, value); } }
        }
    }

    /// <summary>
    /// A hall property of the game (3,119: the seconds a player has to get ready, in iValue).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_Hal_PropertyEX
    {
        public int iType;
        public int iValue;
    }

    /// <summary>
    /// Chat at the table, sent by the player and relayed to the table by the server.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_HALL_UserChat
    {
        public uint _srcUser;
        public uint _destUser;
        public int iChatType;
        public int iFontColor;
        public fixed byte szChat[base_def.CHAT_DATA_LEN];

        public WPServer_HALL_UserChat(uint srcUser, string text, uint destUser, int chatType, int fontColor)
        {
            _srcUser = srcUser;
            _destUser = destUser;
            iChatType = chatType;
            iFontColor = fontColor;
            ChatString = text;
        }

        public string ChatString
        {
            get { fixed (byte* p = szChat) { return MsgBuf.GetString(p, base_def.CHAT_DATA_LEN); } }
            set { fixed (byte* p = szChat) { MsgBuf.SetString(p, base_def.CHAT_DATA_LEN, value); } }
        }
    }

    /// <summary>
    /// Values of ItemUpdateData.byOpt in the item bag update (props).
    /// </summary>
    public enum ItemUpdateType
    {
        ITEM_OPT_ADD = 0,
        ITEM_OPT_DEL = 1,
        ITEM_OPT_UPDATE = 2,
    }
}
