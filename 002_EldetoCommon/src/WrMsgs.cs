/*
 * Fills a Dicts table that maps each message class to its main and sub id pair and, for a request,
 * to the id pairs of the replies a step waits for. Ids come from the Hall and Reg helpers on the
 * hall and register main ids, or are built directly for local commands and the center's proxy
 * request. A request and its reply class carry the same id pair: the request lists it as an
 * expected reply, and the reply class registers it as its own ids.
 */
using Eldeto.Game.MaJiang.Base;

namespace Eldeto.Common
{
    /// <summary>
    /// The message table: every message type with its ids and the ids of the replies a task step
    /// waits for; and the proxy address learnt at login.
    /// </summary>
    public static class WrMsgs
    {
        /// <summary>
        /// Both start unset, with an empty address and port 0. They are public static fields, so
        /// whatever learns the proxy writes them directly, and every reader shares one value.
        /// </summary>
        public static string PROXY_SERVER_IP = "";
        public static int PROXY_SERVER_PORT;

        /// <summary>
        /// The sub id is a byte, so only 0 to 255 fit; enum values used as sub ids below are cast
        /// to byte for this reason.
        /// </summary>
        private static Pub.TMsgIds Hall(byte sub) { return new Pub.TMsgIds(Pub.MAIN_CLT2HALL, sub); }
        /// <summary>
        /// Reg(7) gives the pair (Pub.MAIN_REGISTER, 7), which is also (MsgHelper.mainRegister, 7),
        /// because that constant copies Pub.MAIN_REGISTER.
        /// </summary>
        private static Pub.TMsgIds Reg(byte sub) { return new Pub.TMsgIds(Pub.MAIN_REGISTER, sub); }

        /// <summary>
        /// Each AddItem call takes the class, then its own id pair, then any reply id pairs. Being
        /// internal, only code in this assembly can fill a table this way.
        /// </summary>
        internal static void RegisterAll(Dicts d)
        {
            // local commands, never sent
            d.AddItem(typeof(CmdConnect), new Pub.TMsgIds(Pub.MAIN_LOCAL, Pub.SUB_CMD_CONNECT));
            // Local commands get ids like network messages, so the same lookup by type works for
            // them.
            d.AddItem(typeof(CmdNull), new Pub.TMsgIds(Pub.MAIN_LOCAL, Pub.SUB_CMD_NULL));

            // center
            Pub.TMsgIds proxyRet = new Pub.TMsgIds(Pub.MAIN_WPSERVER_REQUEST, Pub.SUB_WPSERVER_REQUEST_PROXY_RET);
            // The reply pair is held once in proxyRet and used both as the request's awaited reply
            // and as the reply class's own ids, so the two cannot drift apart.
            d.AddItem(typeof(WCServer_Client_Request_Proxy), new Pub.TMsgIds(Pub.MAIN_WPSERVER_REQUEST, Pub.SUB_WPSERVER_REQUEST_PROXY), proxyRet);
            d.AddItem(typeof(WCServer_Client_Request_Proxy_Ret), proxyRet);

            // login
            d.AddItem(typeof(WPServer_CONNECT_MS), Hall(220), Hall(Pub.SUB_WPSERVER_CONNECT_MS_RET));
            // WPServer_CONNECT_MS waits on SUB_WPSERVER_CONNECT_MS_RET, and that pair decodes as
            // WPServer_ProxyReg_Ret, not as a class named after the request.
            d.AddItem(typeof(WPServer_ProxyReg_Ret), Hall(Pub.SUB_WPSERVER_CONNECT_MS_RET));
            d.AddItem(typeof(WPServer_CheckHallVer), Hall(221), Hall(Pub.S_C_GateSrv_CheckHallVer_Ret));
            d.AddItem(typeof(WPServer_CheckHallVer_Ret), Hall(Pub.S_C_GateSrv_CheckHallVer_Ret));
            // Login lists two reply pairs, the result and the user data, so a step sending it
            // expects both. The user data pair is also registered on its own below.
            d.AddItem(typeof(WPServer_Login), Hall(222), Hall(Pub.S_C_GateSrv_USER_LOGIN_RET), Hall(Pub.SUB_WPSERVER_USERDATA_21));
            d.AddItem(typeof(WPServer_Login_Ret), Hall(Pub.S_C_GateSrv_USER_LOGIN_RET));
            d.AddItem(typeof(WPServer_Login_UserData), Hall(Pub.SUB_WPSERVER_USERDATA_21));
            d.AddItem(typeof(WPServer_ServerListRet), Hall(Pub.S_C_GateSrv_List_Ret));
            d.AddItem(typeof(WPServer_ServerListEXRet), Hall(Pub.S_C_GateSrv_ListEx_Ret));
            d.AddItem(typeof(WPServer_YourGameData22), Hall(Pub.SUB_WPSERVER_YOUR_GAMEDATA_22));
            // An entry with only its own ids names no reply, so a step sending it has nothing
            // listed to wait for.
            d.AddItem(typeof(WPServer_ScoreLimit), Hall(130));
            d.AddItem(typeof(WPServer_RespLoginPriseInfo), Hall(Pub.SUB_WPSERVER_LOGIN_PRISE_INFO));

            // register server
            d.AddItem(typeof(WRServer_Register), Reg(1), Reg(2));
            d.AddItem(typeof(WRServer_Register_Res), Reg(2));
            d.AddItem(typeof(WRServer_Register_Fast), Reg(3), Reg(4));
            d.AddItem(typeof(WRServer_Register_Fast_Res), Reg(4));
            d.AddItem(typeof(WRServer_Register_TGIDFast), Reg(5), Reg(6));
            d.AddItem(typeof(WRServer_Register_TGIDFast_Res), Reg(6));
            // The custom-register reply sub id comes from MsgHelper on both lines, so changing
            // that constant moves the request's awaited reply and the reply class together.
            d.AddItem(typeof(WRServer_Register_Custom), Reg(7), Reg(MsgHelper.subRegisterCustomRet));
            d.AddItem(typeof(WRServer_Register_Custom_Res), Reg(MsgHelper.subRegisterCustomRet));

            // account, phone
            d.AddItem(typeof(WPServer_Modify_Info), Hall(223), Hall(Pub.SUB_WPSERVER_MODIFY_INFO_RES));
            d.AddItem(typeof(WPServer_Modify_Info_Res), Hall(Pub.SUB_WPSERVER_MODIFY_INFO_RES));
            d.AddItem(typeof(WPServer_GetCheckCode), Hall(224), Hall(116));
            d.AddItem(typeof(WPServer_GetCheckCode_Res), Hall(116));
            d.AddItem(typeof(WPServer_GetNewPassword), Hall(225), Hall(118));
            d.AddItem(typeof(WPServer_GetNewPassword_Res), Hall(118));
            d.AddItem(typeof(WPServer_Bind_Mobile_Req), Hall(226), Hall(17));
            d.AddItem(typeof(WPServer_Bind_Mobile_Resp), Hall(17));

            // hall
            d.AddItem(typeof(WPServer_Get_JettonMoney), Hall(227), Hall(0x09));
            d.AddItem(typeof(WPServer_Res_JettonMoney), Hall(0x09));
            d.AddItem(typeof(WPServer_Req_GameUser_Num), Hall(228), Hall(132));
            d.AddItem(typeof(WPServer_Resp_GameUser_Num), Hall(132));
            // The enum value is cast to byte, which keeps only its low byte. The enum value must
            // therefore stay within 0 to 255 for this pair to match.
            d.AddItem(typeof(WPServer_HALL_UserChat), Hall((byte)MessageCommand.HALL_USERCHAT));
            d.AddItem(typeof(WPServer_Message), Hall(114));
            d.AddItem(typeof(WP_WPServerUpdateScoreMoney), Hall(80));
            d.AddItem(typeof(WP_Bank_Server_Cut), Hall(Pub.SUB_BANK_SERVER_CUT));
            d.AddItem(typeof(WP_WPServer_Hint_Msg), Hall(Pub.SUB_WPSERVER_HINT_MSG));
            d.AddItem(typeof(WP_WPServer_Hint_Msg_Ex), Hall(Pub.SUB_WPSERVER_HINT_MSG_EX));
            d.AddItem(typeof(WP_WPServer_UserLeft), Hall(Pub.SUB_WPSERVER_USER_LEFT));

            // entering a room, the table
            d.AddItem(typeof(WPServer_CONNECT_GS_SIMPLE), Hall(229), Hall(Pub.SUB_WPSERVER_CONNECT_GS_SIMPLE_RET));
            d.AddItem(typeof(WPServer_CONNECT_GS_Simple_Ret), Hall(Pub.SUB_WPSERVER_CONNECT_GS_SIMPLE_RET));
            d.AddItem(typeof(WPServer_Hal_ServerInfo21), Hall(Pub.SUB_WPSERVER_HAL_SERVER_INFO_21));
            d.AddItem(typeof(WPServer_HallLogin), Hall(230), Hall(Pub.SUB_WPSERVER_HALLLOGIN_RET));
            d.AddItem(typeof(WPServer_HallLogin_Ret), Hall(Pub.SUB_WPSERVER_HALLLOGIN_RET));
            d.AddItem(typeof(WPServer_Hall_UserData22), Hall(Pub.SUB_WPSERVER_HAL_USERDATA_22));
            d.AddItem(typeof(WPServer_Hal_RequestType), Hall(Pub.SUB_WPSERVER_HALL_REQUEST_TYPE));
            d.AddItem(typeof(WPServer_Hal_RespondType), Hall(231));
            d.AddItem(typeof(WPServer_Hal_ServerInfoEX), Hall(Pub.SUB_WPSERVER_HAL_SERVERINFO_EX));
            d.AddItem(typeof(WPServer_Hal_PropertyEX), Hall(MainMessageCode.GAME_PLAY_TIP_TIME));
            d.AddItem(typeof(WP_WPServerFindSeatEx), Hall(232), Hall(92));
            d.AddItem(typeof(WP_WPServerFindSeatRes), Hall(92));
            d.AddItem(typeof(WP_MSG_ID_TableUSer_EX), Hall(93));
            d.AddItem(typeof(WP_WPServer_ComeInRoom), Hall(233), Hall(94));
            d.AddItem(typeof(WP_WPServe_UserComeInRoomEX), Hall(94));
            d.AddItem(typeof(WPServer_RoomLeft), Hall(234), Hall(62));
            d.AddItem(typeof(WPServer_YouLeftRoom), Hall(62));
            d.AddItem(typeof(WPServer_YouLeftRoom_Score), Hall(63));
            d.AddItem(typeof(WPServer_ComeInRoomFail), Hall(0x3D));
            d.AddItem(typeof(WPServer_ComeInRoomFail21), Hall(0x43));
            d.AddItem(typeof(WP_WPServe_CutUser_Return), Hall(0x33));
            d.AddItem(typeof(WP_WPServe_User_CutGameServer), Hall(235), Hall(0x2F));
            d.AddItem(typeof(WP_WPServe_User_CutGameServer_Ret), Hall(0x2F));
            d.AddItem(typeof(WP_WPServer_UserLeftRoom), Hall(95));
            d.AddItem(typeof(WPServer_Room_OnlineFee), Hall(120));
            d.AddItem(typeof(WPServer_Room_GameFee), Hall(121));

            // rewards
            d.AddItem(typeof(WPServer_ReqLoginPriseInfo), Hall(236), Hall(Pub.SUB_WPSERVER_LOGIN_PRISE_INFO));
            d.AddItem(typeof(WPServer_FetchPrise), Hall(237), Hall(166));
            // The fetch and its acknowledgement have different own sub ids but wait on the same
            // reply pair, which decodes as WPServer_FetchPriseResp.
            d.AddItem(typeof(WPServer_FetchPriseAck), Hall(238), Hall(166));
            d.AddItem(typeof(WPServer_FetchPriseResp), Hall(166));
            d.AddItem(typeof(WPServer_ClickWealthBox), Hall(239), Hall(164));
            d.AddItem(typeof(WPServer_WealthBoxResp), Hall(164));
            d.AddItem(typeof(WPServer_GameBegin_Resp), Hall(162));
            d.AddItem(typeof(WPServer_RecoverCury), Hall(168));

            // tasks
            d.AddItem(typeof(WPServer_Task_Antetype_Req), Hall(208), Hall(209));
            d.AddItem(typeof(WPServer_Task_Antetype_Resp), Hall(209));
            d.AddItem(typeof(WPServer_Task_PriseInfo_Req), Hall(210), Hall(211));
            d.AddItem(typeof(WPServer_Task_PriseInfo_Resp), Hall(211));
            d.AddItem(typeof(WPServer_Task_Userinfo_Req), Hall(212), Hall(213));
            d.AddItem(typeof(WPServer_Task_Userinfo_Resp), Hall(213));
            d.AddItem(typeof(WPServer_Task_NoticeState), Hall(214));
            d.AddItem(typeof(WPServer_Task_FetchPrise_Req), Hall(215), Hall(216));
            d.AddItem(typeof(WPServer_Task_FetchPrise_Resp), Hall(216));

            // props (global structs of PropsTool.cs); the responses holding lists are not
            // marshalable and arrive as unknown messages
            d.AddItem(typeof(global::WPServer_UserItemReq), Hall(240));
            d.AddItem(typeof(global::WPServer_UseItemReq), Hall(241), Hall(183));
            d.AddItem(typeof(global::WPServer_SayIconReq), Hall(242), Hall(185));
            d.AddItem(typeof(global::WPServer_ItemKickUserReq), Hall(243), Hall(188));
            // The responses whose sub ids are 183, 185 and 188 match the reply pairs listed by the
            // requests above. Sub ids 186, 189 and 190 are not a reply of any request here.
            d.AddItem(typeof(global::WPServer_UseItemResp), Hall(183));
            d.AddItem(typeof(global::WPServer_SayIconResp), Hall(185));
            d.AddItem(typeof(global::WPServer_SayIcon), Hall(186));
            d.AddItem(typeof(global::WPServer_ItemKickUserResp), Hall(188));
            d.AddItem(typeof(global::WPServer_ItemActionResp), Hall(189));
            d.AddItem(typeof(global::WP_WPServer_UserLeftRoomEx), Hall(190));
        }
    }

    /// <summary>
    /// Ids of the register server's replies.
    /// </summary>
    public static class MsgHelper
    {
        /// <summary>
        /// This copies Pub.MAIN_REGISTER, so it equals the main id that Reg uses.
        /// </summary>
        public const byte mainRegister = Pub.MAIN_REGISTER;
        /// <summary>
        /// The sub id of the custom-register reply, paired with request sub id 7. Both
        /// custom-register entries in RegisterAll read it.
        /// </summary>
        public const byte subRegisterCustomRet = 8;
    }
}
