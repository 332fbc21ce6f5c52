using System.Collections;

namespace Eldeto.Common
{
    /// <summary>
    /// The hall's data: the user, the game server lists and the table, filled by HallModule from
    /// the server's messages and read by the UI.
    /// </summary>
    public static class HallLogic
    {
        public static SUserInfo m_selfinfo = new SUserInfo();

        /// <summary>wActID (boxed ushort) -> ServerNode</summary>
        public static Hashtable m_serverlist = new Hashtable();
        /// <summary>string[5] {id, name, users, maxUsers, moneyType}</summary>
        public static ArrayList serverlist = new ArrayList();
        /// <summary>ServerRoom</summary>
        public static ArrayList serverlistex = new ArrayList();
        /// <summary>level 1..3 (int) -> ServerRoom</summary>
        public static Hashtable levelserverlist = new Hashtable();
        /// <summary>ST_GameScoreLimit</summary>
        public static ArrayList score_limit_list = new ArrayList();
        /// <summary>ST_Simple_TableUser_EX</summary>
        public static ArrayList table_users = new ArrayList();

        public static byte curr_station;
        public static int curr_roomid;
        public static bool IsCutUserReturn;
        public static bool login_with_mobile;
        public static string m_mobile_number = "";
    }

    /// <summary>
    /// The logged-in user.
    /// </summary>
    public class SUserInfo
    {
        public uint dwUserID;
        public uint dwServerID;
        public uint dwDynamicUserID;
        public byte byUserLogo;
        public byte[] bySerialNumberJY = new byte[base_def.SERIAL_NUMBER_LEN];
        public ushort wSort;
        public byte byType;
        public byte bySex;
        public string nickname = "";

        public long iScores;
        public int iMoney;
        public long iBankMoney;
        public uint lTotal;
        public uint lWin;
        public uint lLose;
        public byte bRunAway;
        public byte bLimitIP;
        public byte bCut;
        public uint lMinScore;
        public ushort wDifScore;
        public byte bHasBankPsw;
        public byte bMaxCut;
        public ushort wMinNetSpeed;
        public byte bMaxRunAway;
        public uint dwBeginExperience;
        public uint dwDegreeID;
        public uint dwThisExperience;
        public uint dwCurrExperience;
        public int iCharms;
        public int iReliveTime;
    }

    /// <summary>
    /// A game server (room) as the hall lists it; level 1..3 comes from the server's Ex list.
    /// </summary>
    public class ServerRoom
    {
        public ushort server_id;
        public string name;
        public int users;
        public int maxUsers;
        public int moneyType;
        public int level;

        public ServerRoom(ushort id, string name, int users, int maxUsers, int moneyType)
        {
            server_id = id;
            this.name = name;
            this.users = users;
            this.maxUsers = maxUsers;
            this.moneyType = moneyType;
        }
    }
}
