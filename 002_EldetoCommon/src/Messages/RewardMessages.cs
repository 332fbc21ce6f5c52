using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    // Rewards: login prizes, treasure box, claiming a prize, coin recovery.

    public enum PRISE_CATEGORY
    {
        PRISE_CATEGORY_LOGIN = 1,
        PRISE_CATEGORY_SPECIAL_TIME = 2,
        PRISE_CATEGORY_WEALTH_BOX = 3,
    }

    public enum PRISE_ITEM
    {
        PRISE_ITEM_COIN = 101,
        PRISE_ITEM_GOLD = 103,
    }

    /// <summary>
    /// The amount of one day of a login prize, and whether it was taken.
    /// </summary>
    public struct PriseCfgVal
    {
        public int iValue;
        public bool Accepted;
    }

    /// <summary>
    /// The amount of a special-time (rebate) prize, and whether it was taken.
    /// </summary>
    public struct PriseCfgValSpec
    {
        public int iValue;
        public bool Accepted;
    }

    /// <summary>
    /// A login prize: one value per day, focusday (from 1) is today's.
    /// </summary>
    public class LoginAwardRespUnit
    {
        public int category;
        public int atype;
        public int focusday;
        public List<PriseCfgVal> Items = new List<PriseCfgVal>();
    }

    /// <summary>
    /// A special-time prize; only its first value is offered.
    /// </summary>
    public class SpecialTimeAwardRespUnit
    {
        public int category;
        public int atype;
        public List<PriseCfgValSpec> Items = new List<PriseCfgValSpec>();
    }

    /// <summary>
    /// The last login prize list received (lAskID 0 or less: nothing to claim).
    /// Items holds LoginAwardRespUnit and SpecialTimeAwardRespUnit objects.
    /// </summary>
    public class WPServer_RespLoginPriseInfoAll
    {
        public static long lAskID;
        public static uint dwUserID;
        public static ArrayList Items = new ArrayList();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ReqLoginPriseInfo
    {
        public short wGameID;
        public uint dwUserID;
    }

    /// <summary>
    /// The login prize list: byNum prize records in listInfo, read and written through Items.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_RespLoginPriseInfo
    {
        public const int PRISE_VAL_MAX = 7;
        private const int VAL_SIZE = 5;  // int iValue, byte accepted
        private const byte KIND_LOGIN = 0;
        private const byte KIND_SPECIAL_TIME = 1;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct PriseNode
        {
            public byte byKind;
            public int iCategory;
            public int iAType;
            public int iFocusDay;
            public byte byValNum;
            public fixed byte valInfo[PRISE_VAL_MAX * VAL_SIZE];
        }

        public long lAskID;
        public uint dwUserID;
        public byte byNum;
        public fixed byte listInfo[base_def.CONST_LISTBUF_LEN];

        /// <summary>
        /// The prizes as LoginAwardRespUnit / SpecialTimeAwardRespUnit objects (at most
        /// PRISE_VAL_MAX values each).
        /// </summary>
        public ArrayList Items
        {
            get
            {
                ArrayList units = new ArrayList();
                List<PriseNode> nodes;
                fixed (byte* p = listInfo) { nodes = StructItemHelper<PriseNode>.GetItems(p, byNum, base_def.CONST_LISTBUF_LEN); }
                foreach (PriseNode node in nodes)
                {
                    PriseNode n = node;
                    int cnt = System.Math.Min((int)n.byValNum, PRISE_VAL_MAX);
                    if (n.byKind == KIND_SPECIAL_TIME)
                    {
                        SpecialTimeAwardRespUnit unit = new SpecialTimeAwardRespUnit();
                        unit.category = n.iCategory;
                        unit.atype = n.iAType;
                        for (int i = 0; i < cnt; i++)
                        {
                            PriseCfgValSpec v;
                            v.iValue = *(int*)(n.valInfo + i * VAL_SIZE);
                            v.Accepted = n.valInfo[i * VAL_SIZE + 4] != 0;
                            unit.Items.Add(v);
                        }
                        units.Add(unit);
                    }
                    else
                    {
                        LoginAwardRespUnit unit = new LoginAwardRespUnit();
                        unit.category = n.iCategory;
                        unit.atype = n.iAType;
                        unit.focusday = n.iFocusDay;
                        for (int i = 0; i < cnt; i++)
                        {
                            PriseCfgVal v;
                            v.iValue = *(int*)(n.valInfo + i * VAL_SIZE);
                            v.Accepted = n.valInfo[i * VAL_SIZE + 4] != 0;
                            unit.Items.Add(v);
                        }
                        units.Add(unit);
                    }
                }
                return units;
            }
            set
            {
                List<PriseNode> nodes = new List<PriseNode>();
                foreach (object o in value)
                {
                    PriseNode n = new PriseNode();
                    LoginAwardRespUnit login = o as LoginAwardRespUnit;
                    SpecialTimeAwardRespUnit special = o as SpecialTimeAwardRespUnit;
                    if (login != null)
                    {
                        n.byKind = KIND_LOGIN;
                        n.iCategory = login.category;
                        n.iAType = login.atype;
                        n.iFocusDay = login.focusday;
                        for (; n.byValNum < login.Items.Count && n.byValNum < PRISE_VAL_MAX; n.byValNum++)
                        {
                            *(int*)(n.valInfo + n.byValNum * VAL_SIZE) = login.Items[n.byValNum].iValue;
                            n.valInfo[n.byValNum * VAL_SIZE + 4] = (byte)(login.Items[n.byValNum].Accepted ? 1 : 0);
                        }
                    }
                    else if (special != null)
                    {
                        n.byKind = KIND_SPECIAL_TIME;
                        n.iCategory = special.category;
                        n.iAType = special.atype;
                        for (; n.byValNum < special.Items.Count && n.byValNum < PRISE_VAL_MAX; n.byValNum++)
                        {
                            *(int*)(n.valInfo + n.byValNum * VAL_SIZE) = special.Items[n.byValNum].iValue;
                            n.valInfo[n.byValNum * VAL_SIZE + 4] = (byte)(special.Items[n.byValNum].Accepted ? 1 : 0);
                        }
                    }
                    else
                    {
                        continue;
                    }
                    nodes.Add(n);
                }
                fixed (byte* p = listInfo) { byNum = (byte)MsgBuf.PutItems(p, base_def.CONST_LISTBUF_LEN, nodes); }
            }
        }

        /// <summary>
        /// Keeps this list as the last one received (WPServer_RespLoginPriseInfoAll).
        /// </summary>
        public void UpdateItemsAll()
        {
            WPServer_RespLoginPriseInfoAll.lAskID = lAskID;
            WPServer_RespLoginPriseInfoAll.dwUserID = dwUserID;
            WPServer_RespLoginPriseInfoAll.Items = Items;
        }
    }

    /// <summary>
    /// Claims a prize (iPriseType: PRISE_ITEM) of the list lAskID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_FetchPrise
    {
        public uint dwUserID;
        public long lAskID;
        public int iCategory;
        public int iPriseType;
        public int iPriseNum;

        public WPServer_FetchPrise(uint userId, long askID, PRISE_CATEGORY category, PRISE_ITEM priseType, int priseNum)
        {
            dwUserID = userId;
            lAskID = askID;
            iCategory = (int)category;
            iPriseType = (int)priseType;
            iPriseNum = priseNum;
        }
    }

    /// <summary>
    /// A later claim of the same list, carrying the previous one too.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_FetchPriseAck
    {
        public byte bContinued;
        public uint dwUserID;
        public long lAskID;
        public int iCategory;
        public int iPriseType;
        public int iPriseNum;
        public int iPreCategory;
        public int iPrePriseType;
        public int iPrePriseNum;
    }

    /// <summary>
    /// iResult 0: the prize was given.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_FetchPriseResp
    {
        public int iResult;
        public int iPriseType;
        public int iPriseNum;
    }

    /// <summary>
    /// Opens the treasure box (or asks for its time left).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_ClickWealthBox
    {
        public ushort wGameID;
        public ushort wRoomID;
        public uint dwServerID;
        public uint dwUserID;

        public WPServer_ClickWealthBox(ushort gameID, ushort roomID, uint serverID, uint userID)
        {
            wGameID = gameID;
            wRoomID = roomID;
            dwServerID = serverID;
            dwUserID = userID;
        }
    }

    /// <summary>
    /// The treasure box: seconds until it opens, and its prize to claim with lAskID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_WealthBoxResp
    {
        public uint dwUserID;
        public long lAskID;
        public int iCategory;
        public int iPriseType;
        public int iPriseNum;
        public int iTimeRemain;
    }

    /// <summary>
    /// A game began: the treasure box counts down iTimeLeft seconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_GameBegin_Resp
    {
        public uint dwServerID;
        public ushort wRoomID;
        public int iTimeLeft;
    }

    /// <summary>
    /// Coins given back (iPriseNum) to a player who fell under iValvecrny.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct WPServer_RecoverCury
    {
        public int iValvecrny;
        public int iPriseNum;
    }
}
