using System;
using System.Collections;
using System.Collections.Generic;

namespace Eldeto.Game.MaJiang.Base
{
    /// <summary>
    /// One tile. Tiles are compared by value (MaJiangPaiDefaultComparer), never by reference.
    /// </summary>
    public class MaJiangPai
    {
        private const string BACK_SPRITE = "mj_back";

        private MaJiangPaiTypes m_Type;
        private MaJiangPaiValues m_Value;

        public MaJiangPai(MaJiangPaiTypes type, MaJiangPaiValues value)
        {
            m_Type = type;
            m_Value = value;
        }

        public MaJiangPaiTypes MjType
        {
            get { return m_Type; }
        }

        public MaJiangPaiValues MjValue
        {
            get { return m_Value; }
        }

        /// <summary>
        /// The sprite in the MJ, DeskShuMJ and penggangMJ atlases: type and value, e.g. "tiao-1",
        /// "wan-9"; a back is "mj_back". Sideways art adds "_h" / "_h_r".
        /// </summary>
        public string getSpriteName()
        {
            if (m_Type == MaJiangPaiTypes.Back)
            {
                return BACK_SPRITE;
            }
            return m_Type.ToString().ToLowerInvariant() + "-" + (byte)m_Value;
        }

        /// <summary>
        /// The inverse of getSpriteName.
        /// </summary>
        public static MaJiangPai getMJByName(string spriteName)
        {
            if (spriteName == BACK_SPRITE)
            {
                return new MaJiangPai(MaJiangPaiTypes.Back, MaJiangPaiValues.BACK);
            }
            int dash = spriteName.IndexOf('-');
            MaJiangPaiTypes type = (MaJiangPaiTypes)Enum.Parse(typeof(MaJiangPaiTypes), spriteName.Substring(0, dash), true);
            return new MaJiangPai(type, (MaJiangPaiValues)byte.Parse(spriteName.Substring(dash + 1)));
        }

        /// <summary>
        /// Wire number to tile: WAN/TIAO/TONG are (suit-1)*10 + rank-1, winds 30-33, dragons
        /// 34-36. BACK, NULL and anything else give a back, which is never shown face up.
        /// </summary>
        public static MaJiangPai Convert(MjUICardType card)
        {
            int v = (int)card;
            if (v < (int)MjUICardType.EAST && v % 10 < 9)
            {
                return new MaJiangPai((MaJiangPaiTypes)(v / 10 + 1), (MaJiangPaiValues)(v % 10 + 1));
            }
            if (card >= MjUICardType.EAST && card <= MjUICardType.NORTH)
            {
                return new MaJiangPai(MaJiangPaiTypes.Feng, (MaJiangPaiValues)((int)MaJiangPaiValues.E + v - (int)MjUICardType.EAST));
            }
            if (card >= MjUICardType.ZHONG && card <= MjUICardType.BAIBAN)
            {
                int d = v - (int)MjUICardType.ZHONG;
                return new MaJiangPai((MaJiangPaiTypes)((int)MaJiangPaiTypes.Zhong + d), (MaJiangPaiValues)((int)MaJiangPaiValues.Zhong + d));
            }
            return new MaJiangPai(MaJiangPaiTypes.Back, MaJiangPaiValues.BACK);
        }

        public static MjUICardType Convert(MaJiangPai pai)
        {
            return pai.Convert();
        }

        public MjUICardType Convert()
        {
            switch (m_Type)
            {
                case MaJiangPaiTypes.Wan:
                case MaJiangPaiTypes.Tiao:
                case MaJiangPaiTypes.Tong:
                    return (MjUICardType)(((int)m_Type - 1) * 10 + (int)m_Value - 1);
                case MaJiangPaiTypes.Feng:
                    return (MjUICardType)((int)MjUICardType.EAST + (int)m_Value - (int)MaJiangPaiValues.E);
                case MaJiangPaiTypes.Zhong:
                case MaJiangPaiTypes.Fa:
                case MaJiangPaiTypes.Bai:
                    return (MjUICardType)((int)MjUICardType.ZHONG + (int)m_Type - (int)MaJiangPaiTypes.Zhong);
                case MaJiangPaiTypes.Back:
                    return MjUICardType.BACK;
            }
            return MjUICardType.NULL;
        }

        public override string ToString()
        {
            return getSpriteName();
        }
    }

    /// <summary>
    /// Orders tiles by their wire number: suit, then rank.
    /// </summary>
    public class MaJiangPaiDefaultComparer : IComparer<MaJiangPai>
    {
        private static readonly MaJiangPaiDefaultComparer s_Instance = new MaJiangPaiDefaultComparer();

        public static MaJiangPaiDefaultComparer Instance
        {
            get { return s_Instance; }
        }

        public int Compare(MaJiangPai x, MaJiangPai y)
        {
            return CompareTo(x, y);
        }

        /// <summary>
        /// 0 when both are the same tile.
        /// </summary>
        public static int CompareTo(MaJiangPai a, MaJiangPai b)
        {
            return ((int)a.Convert()).CompareTo((int)b.Convert());
        }
    }

    public static class MaJiangPaiListUtil
    {
        /// <summary>
        /// Removes num tiles: the ones equal to pai first, then, as other seats' hands hold
        /// placeholders, the rest from the front.
        /// </summary>
        public static void removeFromList(List<MaJiangPai> list, MaJiangPai pai, int num)
        {
            for (int i = list.Count - 1; i >= 0 && num > 0; i--)
            {
                if (MaJiangPaiDefaultComparer.CompareTo(list[i], pai) == 0)
                {
                    list.RemoveAt(i);
                    num--;
                }
            }
            list.RemoveRange(0, Math.Min(num, list.Count));
        }

        /// <summary>
        /// hand is without the drawn tile: a concealed kong has 4 of pai there, or 3 plus the drawn
        /// one; an added kong has at most 1.
        /// </summary>
        public static bool isAnGang(List<MaJiangPai> hand, MaJiangPai pai)
        {
            int count = 0;
            foreach (MaJiangPai p in hand)
            {
                if (MaJiangPaiDefaultComparer.CompareTo(p, pai) == 0)
                {
                    count++;
                }
            }
            return count >= 3;
        }
    }

    /// <summary>
    /// One seat's tiles. A new one is empty, never null inside; the drawn tile is kept apart.
    /// </summary>
    public class MajiangFu
    {
        public MajiangShouZhong shouzhong = new MajiangShouZhong(new List<MaJiangPai>());
        public MajiangDaChu dachu = new MajiangDaChu(new List<MaJiangPai>());
        public List<MajiangPengGang> pengGangList = new List<MajiangPengGang>();
        public MaJiangPai mopai;
    }

    /// <summary>
    /// The hand. MjSelectedList: true = greyed, one entry per hand tile (plus the drawn one when the
    /// greying code adds it).
    /// </summary>
    public class MajiangShouZhong
    {
        public List<MaJiangPai> MjList;
        public List<bool> MjSelectedList;

        public MajiangShouZhong(List<MaJiangPai> mjList)
        {
            MjList = mjList;
            MjSelectedList = new List<bool>(new bool[mjList.Count]);
        }
    }

    /// <summary>
    /// The discards. isShowGuangQuan marks the last one.
    /// </summary>
    public class MajiangDaChu
    {
        public List<MaJiangPai> MjList;
        public bool isShowGuangQuan;

        public MajiangDaChu(List<MaJiangPai> mjList)
        {
            MjList = mjList;
        }
    }

    /// <summary>
    /// A claimed set. PaiFromWhere: the seat it was taken from, seen from the owner (Self for own
    /// kongs).
    /// </summary>
    public class MajiangPengGang
    {
        public MaJiangPai Pai;
        public PengGangType Type;
        public Orientation PaiFromWhere;

        public MajiangPengGang(MaJiangPai pai, PengGangType type, Orientation fromWhere)
        {
            Pai = pai;
            Type = type;
            PaiFromWhere = fromWhere;
        }

        public static MajiangPengGang Convert(MjPileInfo pile)
        {
            PengGangType type;
            switch (pile.OperType)
            {
                case MjBaseDef.MJ_GRABTYPE_PENG:
                    type = PengGangType.peng;
                    break;
                case MjBaseDef.MJ_GRABTYPE_GANG_MX:
                    type = PengGangType.buGang;
                    break;
                case MjBaseDef.MJ_GRABTYPE_GANG_AN:
                    type = PengGangType.anGang;
                    break;
                default:
                    type = PengGangType.mingGang;
                    break;
            }
            Orientation from = (Orientation)(((int)pile.FromSeat - (int)pile.Owner + 4) % 4);
            return new MajiangPengGang(MaJiangPai.Convert(pile.Card), type, from);
        }
    }

    /// <summary>
    /// A won tile in a seat's list: who gave it (Self for a self-draw) and its fan.
    /// </summary>
    public class HuMaJiangPai
    {
        public MaJiangPai maJiangPai;
        public Orientation userOrientation;
        public int fan;

        public HuMaJiangPai(MaJiangPai pai, Orientation orientation, int fan)
        {
            maJiangPai = pai;
            userOrientation = orientation;
            this.fan = fan;
        }
    }

    /// <summary>
    /// A tile waited on: its fan and how many are left.
    /// </summary>
    public class TingMaJiangPai
    {
        public MaJiangPai maJiangPai;
        public int fan;
        public int zhang;

        public TingMaJiangPai(MaJiangPai pai, int fan, int zhang)
        {
            maJiangPai = pai;
            this.fan = fan;
            this.zhang = zhang;
        }
    }

    /// <summary>
    /// For each tile the player may discard, the TingMaJiangPai list he would then wait on.
    /// </summary>
    public class AllTingMjPai
    {
        private List<MaJiangPai> m_Discards = new List<MaJiangPai>();
        private List<ArrayList> m_TingLists = new List<ArrayList>();

        public void add(MaJiangPai discard, ArrayList tingList)
        {
            m_Discards.Add(discard);
            m_TingLists.Add(tingList);
        }

        /// <summary>
        /// Empty for a tile that is no candidate.
        /// </summary>
        public ArrayList getHuCardList(MaJiangPai discard)
        {
            for (int i = 0; i < m_Discards.Count; i++)
            {
                if (MaJiangPaiDefaultComparer.CompareTo(m_Discards[i], discard) == 0)
                {
                    return m_TingLists[i];
                }
            }
            return new ArrayList();
        }

        /// <summary>
        /// The discard candidates.
        /// </summary>
        public MaJiangPai[] getHuCardArray()
        {
            return m_Discards.ToArray();
        }
    }
}
