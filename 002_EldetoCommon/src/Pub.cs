/*
 * Holds the message id constants, the TMsgIds pair that keys message types, the received-packet
 * ids with their header seeds, and the center and register server addresses. The static
 * constructor can replace both addresses from the environment before any of them is read. Const
 * ids are compiled into the code that uses them, so reading them does not run that constructor;
 * only the four static address fields do.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>
    /// Message ids, the id types and the server addresses. Values fixed by the UI code:
    /// main 3 = hall, (3,0x25) (3,0x2A) (3,40) (3,50) (3,66) (3,113) (3,144) (3,161), (3,7) for
    /// the login tail; main 1 is for local UI events. The other values are free but distinct.
    /// </summary>
    public class Pub
    {
        /// <summary>
        /// A message id pair. Equality looks at idMain and idSub only, not at isUiMsg.
        /// </summary>
        public struct TMsgIds
        {
            public byte idMain;
            public byte idSub;
            /// <summary>
            /// Set only through the optional constructor argument, so a pair built as new
            /// TMsgIds(3, 7) is a wire id with isUiMsg false.
            /// </summary>
            public bool isUiMsg;

            public TMsgIds(byte idMain, byte idSub, bool isUiMsg = false)
            {
                this.idMain = idMain;
                this.idSub = idSub;
                this.isUiMsg = isUiMsg;
            }

            public static bool operator ==(TMsgIds a, TMsgIds b)
            {
                // A UI pair and a wire pair with the same two bytes compare equal, so (1,2,true)
                // == (1,2,false) holds.
                return a.idMain == b.idMain && a.idSub == b.idSub;
            }

            public static bool operator !=(TMsgIds a, TMsgIds b)
            {
                return !(a == b);
            }

            public override bool Equals(object obj)
            {
                // Only a boxed TMsgIds can match; null or any other type gives false, and the
                // check goes through the == operator above.
                return obj is TMsgIds && this == (TMsgIds)obj;
            }

            public override int GetHashCode()
            {
                // idMain goes in the high byte and idSub in the low, so each pair gets its own
                // value in 0..65535; for example (3,0x25) gives 0x0325, which is 805. Leaving
                // isUiMsg out keeps the hash consistent with ==.
                return idMain << 8 | idSub;
            }

            public override string ToString()
            {
                // Both ids are printed in decimal, so (3,0x25) prints as (3,37).
                return string.Format("({0},{1})", idMain, idSub);
            }
        }

        /// <summary>
        /// The ids of a received packet with its header's seeds.
        /// </summary>
        public class CMsgIds
        {
            public TMsgIds ids;
            public ushort seed;
            public ushort ackSeed;

            /// <summary>
            /// The seeds default to 0 when only the ids are given.
            /// </summary>
            public CMsgIds(TMsgIds ids, ushort seed = 0, ushort ackSeed = 0)
            {
                this.ids = ids;
                this.seed = seed;
                this.ackSeed = ackSeed;
            }
        }

        public enum SocketResult
        {
            Ok,
            Timeout,
            Refused,
            HostNotFound,
            Closed,
            Error
        }

        /// <summary>
        /// What Dicts knows of a message type. m_ackMsgIdsAry null or empty: no reply is awaited.
        /// </summary>
        public class TMsgTypeDelegate
        {
            public string name;
            public Type type;
            public TMsgIds ids;
            public AckMsgHandler handler;
            public TMsgIds[] m_ackMsgIdsAry;
        }

        // local: heartbeat packet (echoed by the server) and the pseudo ids of the local commands
        public const byte MAIN_LOCAL = 0;
        public const byte SUB_HEART_BEAT = 0;
        public const byte SUB_CMD_CONNECT = 1;
        public const byte SUB_CMD_NULL = 2;

        // local UI events, never on the wire: (1,2) login, (1,3) register, (1,4) fast register,
        // (1,252) task result, (1,255) disconnect or heartbeat missed
        public const byte MAIN_UI_MSG = 1;
        public const byte SUB_UI_HEART_MISSED = 255;

        public const byte MAIN_WPSERVER_REQUEST = 2;    // center server
        public const byte SUB_WPSERVER_REQUEST_PROXY = 1;
        public const byte SUB_WPSERVER_REQUEST_PROXY_RET = 2;

        public const byte MAIN_CLT2HALL = 3;
        public const byte SUB_WPSERVER_CONNECT_MS_RET = 1;
        public const byte S_C_GateSrv_CheckHallVer_Ret = 2;
        public const byte S_C_GateSrv_USER_LOGIN_RET = 3;
        public const byte SUB_WPSERVER_USERDATA_21 = 4;
        public const byte S_C_GateSrv_List_Ret = 7;
        public const byte S_C_GateSrv_ListEx_Ret = 8;
        public const byte SUB_WPSERVER_CONNECT_GS_SIMPLE_RET = 32;
        public const byte SUB_WPSERVER_HALLLOGIN_RET = 0x25;
        public const byte SUB_WPSERVER_HAL_USERDATA_22 = 40;
        public const byte SUB_WPSERVER_HAL_USER_LOCK = 41;
        public const byte SUB_WPSERVER_HAL_SERVER_INFO_21 = 0x2A;
        public const byte SUB_WPSERVER_YOUR_GAMEDATA_22 = 43;
        public const byte SUB_WPSERVER_HAL_SERVERINFO_EX = 44;
        public const byte SUB_WPSERVER_HALL_REQUEST_TYPE = 48;
        public const byte SUB_WPSERVER_HINT_MSG_EX = 50;
        public const byte SUB_WPSERVER_USER_LEFT = 52;
        public const byte SUB_WPSERVER_USER_CUT = 53;
        public const byte SUB_WPSERVER_HINT_MSG = 66;
        public const byte SUB_WPSERVER_MODIFY_INFO_RES = 113;
        public const byte SUB_BANK_SERVER_CUT = 144;
        public const byte SUB_WPSERVER_LOGIN_PRISE_INFO = 161;
        // pushes the client only passes on
        public const byte SUB_WPSERVER_RENRENQIANG = 10;
        public const byte SUB_WPSERVER_WPALLMINMONEY = 11;
        public const byte SUB_WPSERVER_WPBATHROOMNUM = 12;
        public const byte SUB_WPSERVER_WPNOTICENODE = 13;
        public const byte SUB_WPSERVER_RESPCHECKINMSG = 14;
        public const byte SUB_HALL_LOTTERY_RESP = 15;
        public const byte SUB_WPSERVER_NOOB_GREET = 16;
        public const byte SUB_WPSERVER_QUERY_TASKINFO_RES = 18;
        public const byte SUB_WPSERVER_MIS_BOARD = 19;
        public const byte SUB_WPSERVER_SET_TASK_RESULT = 20;
        public const byte SUB_WPSERVER_MRG_CANCEL_TASK_RESULT = 21;
        public const byte SUB_WPSERVER_QUERY_USERTASK_RES = 22;
        public const byte SUB_WPSERVER_REMIND_SET_USSD_RESULT = 23;
        public const byte SUB_WPSERVER_BROADCAST_TASK_RESULT = 24;
        public const byte SUB_WPSERVER_TASK_FINISHED = 25;
        public const byte SUB_WPSERVER_MASSAGE_BROADCAST = 26;
        public const byte SUB_WPSERVER_MSG_BOARD = 27;
        public const byte SUB_WPSERVER_QUERY_VIP_RES = 28;
        public const byte SUB_WPSERVER_LUCKY_GIFT_RES = 29;
        public const byte SUB_WPSERVER_ATTREND_PRIZE_RES = 30;
        public const byte SUB_WPSERVER_ATTEND_RET = 31;
        public const byte SUB_WPSERVER_GET_MP_INFO = 33;
        public const byte SUB_WPSERVER_ADD_ACCOUNT_RETURN = 34;
        public const byte SUB_WPSERVER_SEND_CAPTCHA_RETURN = 35;
        public const byte SUB_WPSERVER_EXCHANGE_RETURN = 36;
        public const byte SUB_WPSERVER_GET_VENDOR_INFO = 45;
        public const byte SUB_WPSERVER_GET_USERNEWEXCHANGERECORD = 46;
        public const byte SUB_WPSERVER_GET_VENDORRECEIVER = 49;
        public const byte SUB_REMIND_USER_GAMES = 54;
        public const byte SUB_WPSERVER_GETGAME2CHARGE_ADDR_RETURN = 55;

        public const byte MAIN_CLT2PROP = 4;
        public const byte SUB_WPSERVER_FASTREGIST_RESULT = 1;
        public const byte SUB_WP_2_CLT_FASTBIND_RESP = 2;
        public const byte SUB_WP_CS_MSG_USER_AVATAR_CHANGED = 3;

        public const byte MAIN_WP_MOBILE_REQUEST = 5;

        public const byte MAIN_REGISTER = 6;             // register server

        public const int TICKCOUNT = 100;

        // Placeholder hosts; env ELDETO_SERVER=host:port points the center and register servers
        // at one server.
        public static string CENTER_SERVER_HOST = "center.example";
        public static int CENTER_SERVER_PORT = 5050;
        public static string WRS_IP = "register.example";
        public static int WRS_PORT = 5060;

        /// <summary>
        /// Runs once, before the first read of a static address field. An unset or malformed value
        /// leaves the placeholder hosts and ports in place.
        /// </summary>
        static Pub()
        {
            string setting = Environment.GetEnvironmentVariable("ELDETO_SERVER");
            if (string.IsNullOrEmpty(setting)) return;
            int colon = setting.LastIndexOf(':');
            int port;
            // A port part that is empty or not a number, as in "host:" or "host:x", fails
            // TryParse, so the warning path keeps the defaults.
            if (colon <= 0 || !int.TryParse(setting.Substring(colon + 1), out port))
            {
                Debug.LogWarning("ELDETO_SERVER='{0}' is not host:port", setting);
                return;
            }
            // The center and register servers get the same host and the same port, so both kinds
            // of connection go to one process.
            CENTER_SERVER_HOST = WRS_IP = setting.Substring(0, colon);
            CENTER_SERVER_PORT = WRS_PORT = port;
        }
    }
}
