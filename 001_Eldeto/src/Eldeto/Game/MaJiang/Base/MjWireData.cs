using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Eldeto.Game.Utility.Convert;

namespace Eldeto.Game.MaJiang.Base
{
    /// <summary>
    /// A list of tiles as it travels (PackList 'B'). A null byte list gives an empty one.
    /// </summary>
    public class MjUICardList
    {
        private byte[] m_Cards;

        public MjUICardList(byte[] cards)
        {
            m_Cards = cards == null ? new byte[0] : cards;
        }

        public int Length
        {
            get { return m_Cards.Length; }
        }

        public MjUICardType this[int index]
        {
            get { return (MjUICardType)m_Cards[index]; }
        }

        public static byte[] Convert(MjUICardList list)
        {
            return list == null ? null : list.m_Cards;
        }
    }

    /// <summary>
    /// One claimed set of a seat: how it was claimed (MJ_GRABTYPE_PENG, MJ_GRABTYPE_GANG_ZG,
    /// _GANG_MX or _GANG_AN), the tile, the seat it came from (the owner for own
    /// kongs) and the owner.
    /// </summary>
    public class MjPileInfo
    {
        public MjBaseDef OperType;
        public MjUICardType Card;
        public SitDirection FromSeat;
        public SitDirection Owner;

        public void Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)OperType, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Card, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)FromSeat, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Owner, buff, ref offset);
        }

        public void UnPack(byte[] buff, ref int offset)
        {
            OperType = (MjBaseDef)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Card = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            FromSeat = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Owner = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
        }
    }

    public class MjPileInfoList
    {
        private MjPileInfo[] m_Piles;

        public MjPileInfoList(MjPileInfo[] piles)
        {
            m_Piles = piles;
        }

        public int Length
        {
            get { return m_Piles.Length; }
        }

        public MjPileInfo this[int index]
        {
            get { return m_Piles[index]; }
        }
    }

    /// <summary>
    /// One won tile of a seat. Idx is the discarder, or the winner itself for a self-draw. Travels
    /// as the byte list [Idx, Card, Fan].
    /// </summary>
    public class MjHuBaseData
    {
        public SitDirection Idx;
        public MjUICardType Card;
        public int Fan;

        public void Push(byte[] data)
        {
            Idx = (SitDirection)data[0];
            Card = (MjUICardType)data[1];
            Fan = data[2];
        }

        public byte[] Pull()
        {
            return new byte[] { (byte)Idx, (byte)Card, (byte)Fan };
        }

        public static string ToString(MjHuBaseData[] list)
        {
            if (list == null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder("[");
            foreach (MjHuBaseData data in list)
            {
                sb.Append(' ').Append(data.Idx).Append(':').Append(data.Card).Append(':').Append(data.Fan);
            }
            return sb.Append(" ]").ToString();
        }
    }

    /// <summary>
    /// Discarding CanPlayCard leaves the player waiting on CanHuCardList (never null after
    /// UnPack).
    /// </summary>
    public class TingBaseInfo
    {
        public MjUICardType CanPlayCard;
        public CanHuCardInfo[] CanHuCardList;

        public void Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)CanPlayCard, buff, ref offset);
            byte num = (byte)(CanHuCardList == null ? 0 : CanHuCardList.Length);
            PackUtility.PackInto<byte>('B', num, buff, ref offset);
            for (int i = 0; i < num; i++)
            {
                CanHuCardList[i].Pack(buff, ref offset);
            }
        }

        public void UnPack(byte[] buff, ref int offset)
        {
            CanPlayCard = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            CanHuCardList = new CanHuCardInfo[PackUtility.UnPackFrom<byte>('B', buff, ref offset)];
            for (int i = 0; i < CanHuCardList.Length; i++)
            {
                CanHuCardList[i] = new CanHuCardInfo();
                CanHuCardList[i].UnPack(buff, ref offset);
            }
        }
    }

    /// <summary>
    /// A tile waited on, its fan and how many of it are left.
    /// </summary>
    public class CanHuCardInfo
    {
        public MjUICardType Card;
        public int Fan;
        public int CardNum;

        public void Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Card, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Fan, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)CardNum, buff, ref offset);
        }

        public void UnPack(byte[] buff, ref int offset)
        {
            Card = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Fan = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            CardNum = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
        }
    }

    /// <summary>
    /// One seat's line of a hu result (MJ_RESULT_WIN) or of the game result (MJ_RESULT_RESULT,
    /// which also carries ExtendDefine). All seats travel as one pickle-style block: per seat the
    /// list mark "]q&lt;memo&gt;(" then its members "U&lt;len&gt;&lt;name&gt;q&lt;memo&gt;&lt;value&gt;" and "ub";
    /// "." ends the block. A seat with no members is null. A value is BinInt1 ("K" byte) for 0-127,
    /// otherwise INT ("I" decimal "\n"), so that every byte is below 0x80 and survives the code
    /// page 936 string the block is packed as.
    /// </summary>
    public class MjBaseResult : IPickleDumpLoad
    {
        public class ExtendInfo
        {
            public int TotalScore;
            public int PigScore;
            public int CjScore;
            public int LoseScore;
        }

        private const int SEAT_NUM = 4;
        private const int SEPARATOR_LEN = 4;

        /// <summary>
        /// -1 for a self-draw, otherwise the discarder's seat.
        /// </summary>
        public int FangPao;
        public int Score;
        public MjUICardType HuCard;
        public HuTypes HuType;
        public ExtendInfo ExtendDefine;

        public string Dumps()
        {
            StringBuilder sb = new StringBuilder();
            int memo = 1;
            DumpMember(sb, "FangPao", FangPao, ref memo);
            DumpMember(sb, "Score", Score, ref memo);
            DumpMember(sb, "HuCard", (int)HuCard, ref memo);
            DumpMember(sb, "HuType", (int)HuType, ref memo);
            if (ExtendDefine != null)
            {
                DumpMember(sb, "TotalScore", ExtendDefine.TotalScore, ref memo);
                DumpMember(sb, "PigScore", ExtendDefine.PigScore, ref memo);
                DumpMember(sb, "CjScore", ExtendDefine.CjScore, ref memo);
                DumpMember(sb, "LoseScore", ExtendDefine.LoseScore, ref memo);
            }
            return sb.Append("ub").ToString();
        }

        public void Loads(string msgStr, byte[] msgBuff)
        {
            FangPao = LoadMember(msgBuff, "FangPao");
            Score = LoadMember(msgBuff, "Score");
            HuCard = (MjUICardType)LoadMember(msgBuff, "HuCard");
            HuType = (HuTypes)LoadMember(msgBuff, "HuType");
            if (PickleUtility.GetMemberPosIndex(msgBuff, "TotalScore", 0, msgBuff.Length) >= 0)
            {
                ExtendDefine = new ExtendInfo();
                ExtendDefine.TotalScore = LoadMember(msgBuff, "TotalScore");
                ExtendDefine.PigScore = LoadMember(msgBuff, "PigScore");
                ExtendDefine.CjScore = LoadMember(msgBuff, "CjScore");
                ExtendDefine.LoseScore = LoadMember(msgBuff, "LoseScore");
            }
        }

        /// <summary>
        /// The block for list, indexed by seat.
        /// </summary>
        public static string Dumps(MjBaseResult[] list)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; list != null && i < list.Length; i++)
            {
                sb.Append(']').Append(PickleUtility.Opcode.BinPut).Append((char)i).Append('(');
                if (list[i] != null)
                {
                    sb.Append(list[i].Dumps());
                }
            }
            return sb.Append('.').ToString();
        }

        /// <summary>
        /// Reads the block buff[offset..offset+len): one entry per seat, at least 4, null for a seat
        /// without a result.
        /// </summary>
        public static MjBaseResult[] Loads(byte[] buff, int offset, int len, uint msgId)
        {
            int end = offset + len;
            List<int> starts = new List<int>();
            for (int pos = PickleUtility.GetListSeperatorPos(buff, offset, end); pos > 0; pos = PickleUtility.GetListSeperatorPos(buff, pos, end))
            {
                starts.Add(pos);
            }
            MjBaseResult[] results = new MjBaseResult[Math.Max(SEAT_NUM, starts.Count)];
            for (int i = 0; i < starts.Count; i++)
            {
                int segPos = starts[i];
                int segEnd = i + 1 < starts.Count ? starts[i + 1] - SEPARATOR_LEN : end;
                byte[] seg = BitConverterUtility.CopyNeedBytes(buff, ref segPos, segEnd - segPos);
                if (PickleUtility.GetMemberPosIndex(seg, "Score", 0, seg.Length) >= 0)
                {
                    results[i] = new MjBaseResult();
                    results[i].Loads(PackUtility.STR_ENCODING.GetString(seg), seg);
                }
            }
            return results;
        }

        private static void DumpMember(StringBuilder sb, string name, int value, ref int memo)
        {
            sb.Append(PickleUtility.PkString(name)).Append(PickleUtility.Opcode.BinPut).Append((char)memo++);
            if (value >= 0 && value < 0x80)
            {
                sb.Append(PickleUtility.PkInt(value));
            }
            else
            {
                sb.Append(PickleUtility.Opcode.Int).Append(value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            }
        }

        private static int LoadMember(byte[] buff, string name)
        {
            int pos = PickleUtility.GetMemberPosIndex(buff, name, 0, buff.Length);
            if (buff[pos] != (byte)PickleUtility.Opcode.Int[0])
            {
                return PickleUtility.UnPkInt(buff, ref pos);
            }
            int end = Array.IndexOf<byte>(buff, (byte)'\n', pos);
            return int.Parse(PackUtility.STR_ENCODING.GetString(buff, pos + 1, end - pos - 1), CultureInfo.InvariantCulture);
        }
    }
}
