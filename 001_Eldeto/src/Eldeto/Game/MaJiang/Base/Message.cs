/*
 * Wire messages for mahjong results and ting notices, each bound to its MessageCommand id through
 * the base constructor. Each class writes its fields to a byte buffer in a fixed order through
 * PackUtility, with the codes 'I', 'H' and 'B' paired with uint, ushort and byte. UnPack reads the
 * fields back in the same order, so Pack and UnPack must change together. Lists go out as a
 * one-byte count followed by the entries, and nested types pack or unpack themselves while the
 * shared offset advances.
 */
using Eldeto.Common;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Game.Utility;
using Eldeto.Game.Utility.Convert;

namespace Eldeto.Game.MaJiang.Base
{
	/**
	 * 糊牌通知
	 * 包含: 玩家手牌, 玩家牌堆, 糊牌结果, 结束类型 
	 */
	public class MsgUserHu : MsgBase
	{
		private MjBaseResult[] m_HuRstList;
		private MjUICardList[] m_CardHand;
		private MjPileInfoList[] m_CardPiles;
		/// <summary>
		/// Held as a byte; EndType converts to and from MjEndType.
		/// </summary>
		private byte m_EndType;

		public MsgUserHu() : base((uint)MessageCommand.MJ_RESULT_WIN)
		{    
		}

		public MjUICardList[] CardHand
		{
			get { return m_CardHand; }
			set { this.m_CardHand = value; }
		}

		public MjPileInfoList[] CardPiles
		{
			get { return m_CardPiles; }
			set { this.m_CardPiles = value; }
		}

		public MjBaseResult[] HuRstList
		{
			get { return m_HuRstList; }
			set { this.m_HuRstList = value; }
		}

		public MjEndType EndType
		{
			get { return (MjEndType)m_EndType; }
			set { m_EndType = (byte)value; }
		}

		/// <summary>
		/// Layout: the end type as a uint, then the results dumped as an 'H'-prefixed string. Next
		/// come a byte count of hands, each as a byte list, then a byte count of piles, each as a
		/// byte length followed by its packed items. Counts are single bytes, so each list carries
		/// at most 255 entries on the wire.
		/// </summary>
		public override bool Pack(byte[] buff, ref int offset)
		{
			PackUtility.PackInto<uint>('I',m_EndType,buff,ref offset);
			PackUtility.PackString('H',MjBaseResult.Dumps(m_HuRstList),buff,ref offset);
			byte ci = 0;
			byte num = (byte)m_CardHand.Length;
			PackUtility.PackInto('B',num,buff,ref offset);
			for (ci = 0; ci < num; ci++)
			{
				PackUtility.PackList('B', MjUICardList.Convert(m_CardHand[ci]),buff,ref offset);
			}
			num = (byte)m_CardPiles.Length;
			PackUtility.PackInto('B',num,buff,ref offset);
			for (ci = 0; ci < num; ci++)
			{
				PackUtility.PackInto('B',(byte)m_CardPiles[ci].Length,buff,ref offset);
				for(int j=0;j<m_CardPiles[ci].Length;j++)
				{
					m_CardPiles[ci][j].Pack(buff,ref offset);
				}
			}
			return true;
		}

		/// <summary>
		/// offset is a local copy, so reading does not move the caller's position.
		/// </summary>
		public override bool UnPack(byte[] buff, int offset)
		{
			m_EndType = (byte)PackUtility.UnPackFrom<uint>('I',buff,ref offset);
			int len = PackUtility.UnPackFrom<ushort>('H',buff,ref offset);
			// Loads receives the slice start and length but no ref offset, so the offset is moved
			// past the len bytes by hand on the next line.
			HuRstList = MjBaseResult.Loads(buff,offset,len,m_MsgId);
			offset += len;
			byte ci = 0;
			len = PackUtility.UnPackFrom<byte>('B',buff,ref offset);
			// A count of 0 allocates nothing, so m_CardHand keeps its previous value, which is
			// null on a new message.
			if(len > 0)
			{
				m_CardHand = new MjUICardList[len];
				for (ci = 0; ci < len; ci++)
				{
					m_CardHand[ci] = new MjUICardList(PackUtility.UnPackList<byte>('B',buff,ref offset));
				}
			}
			len = PackUtility.UnPackFrom<byte>('B',buff,ref offset);
			if(len > 0)
			{
				m_CardPiles = new MjPileInfoList[len];
				for(ci = 0; ci < len; ci++)
				{
					byte num = PackUtility.UnPackFrom<byte>('B',buff,ref offset);
					// A pile with no items leaves its slot null.
					if(num > 0)
					{
						MjPileInfo[] pile = new MjPileInfo[num];
						for(byte j = 0;j<num;j++)
						{
							pile[j] = new MjPileInfo();
							pile[j].UnPack(buff,ref offset);
						}
						m_CardPiles[ci] = new MjPileInfoList(pile);
					}
				}
			}
			return true;
		}

	}

	/// <summary>
	/// 服务器通知订次数据胡牌结果
	/// </summary>
	public class MsgHuCardInfo:MsgBase
	{
		private byte m_Idx;
		private MjHuBaseData[] m_HuCardList;

		public MsgHuCardInfo() : base((uint)MessageCommand.MJ_RESULT_WIN_CARD)
		{
		}

		public MjHuBaseData[] HuCardList
		{
			get { return m_HuCardList; }
			set { m_HuCardList = value; }
		}

		public SitDirection Idx
		{
			get { return (SitDirection)m_Idx; }
			set { m_Idx = (byte)value; }
		}

		/// <summary>
		/// Writes the seat byte, the entry count byte, then each entry's Pull bytes as a byte list;
		/// UnPack hands each list back to a fresh entry through Push.
		/// </summary>
		public override bool Pack(byte[] buff, ref int offset)
		{
			PackUtility.PackInto('B',m_Idx,buff,ref offset);
			PackUtility.PackInto('B',(byte)m_HuCardList.Length,buff,ref offset);
			for(int i=0;i<m_HuCardList.Length;i++)
			{
				PackUtility.PackList('B',m_HuCardList[i].Pull(),buff,ref offset);
			}
			return true;
		}

		public override bool UnPack(byte[] buff, int offset)
		{
			m_Idx = PackUtility.UnPackFrom<byte>('B',buff,ref offset);
			byte num = PackUtility.UnPackFrom<byte>('B',buff,ref offset);
			// With 0 entries, HuCardList keeps its previous value.
			if(num > 0)
			{
				m_HuCardList = new MjHuBaseData[num];
				for(int i = 0; i < num; i++)
				{
					m_HuCardList[i] = new MjHuBaseData();
					m_HuCardList[i].Push(PackUtility.UnPackList<byte>('B',buff,ref offset));
				}
			}
			return true;
		}

		public override string ToString()
		{
			return string.Format(
				"MsgHuCardInfo [Idx={0}, HuCardList={1}]",Idx, MjHuBaseData.ToString(m_HuCardList));
		}
	}
    /// <summary>
    /// The seat byte, then a counted list of TingBaseInfo entries, each of which packs itself.
    /// </summary>
    public class MsgChaTingWhenPlayCard : MsgBase
    {
        private byte m_Seat;
        //听牌
        private TingBaseInfo[] m_TingPlayCardList;

        public MsgChaTingWhenPlayCard() : base((uint)MessageCommand.MJ_RESULT_OUTCARD_INFORM_TING)
		{	
		}

        //听牌
        public TingBaseInfo[] TingPlayCardList
        {
            get { return m_TingPlayCardList; }
            set { m_TingPlayCardList = value; }
        }

		public override bool Pack(byte[] buff, ref int offset)
		{
            PackUtility.PackInto('B', m_Seat, buff, ref offset);

            // A null list is sent as a count of 0.
            byte len = (byte)(m_TingPlayCardList == null ? 0 : m_TingPlayCardList.Length);
            PackUtility.PackInto('B', len, buff, ref offset);
            for (byte i = 0; i < len; ++i)
            {
                m_TingPlayCardList[i].Pack(buff, ref offset);
            }
            return true;
		}

		public override bool UnPack(byte[] buff, int offset)
		{			
            m_Seat = PackUtility.UnPackFrom<byte>('B', buff, ref offset);

            byte len = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            // A count of 0 leaves the list unchanged, which is null on a new message.
            if (len > 0)
            {
                m_TingPlayCardList = new TingBaseInfo[len];
                for (byte i = 0; i < len; ++i)
                {
                    m_TingPlayCardList[i] = new TingBaseInfo();
                    m_TingPlayCardList[i].UnPack(buff, ref offset);
                }
            }
            return true;
		}

        
    }
    /// <summary>
    /// Same layout as MsgChaTingWhenPlayCard, with a total-score byte between the seat and the
    /// count.
    /// </summary>
    public class MsgChaTing:MsgBase
    {
        private byte m_Seat;
        //听牌
        private byte m_TotalScore;
        private CanHuCardInfo[] m_TingHuCardList;

        public MsgChaTing() : base((uint)MessageCommand.GAME_INFORM_TING)
		{	
		}

        //听牌

        public CanHuCardInfo[] TingHuCardList
        {
            get { return m_TingHuCardList; }
            set { m_TingHuCardList = value; }
        }

		public override bool Pack(byte[] buff, ref int offset)
		{
            PackUtility.PackInto('B', m_Seat, buff, ref offset);
            PackUtility.PackInto('B', m_TotalScore, buff, ref offset);
            
            byte len = (byte)(m_TingHuCardList == null ? 0 : m_TingHuCardList.Length);
            PackUtility.PackInto('B', len, buff, ref offset);
            for (byte i = 0; i < len; ++i)
            {
                m_TingHuCardList[i].Pack(buff, ref offset);
            }
            return true;
		}

		public override bool UnPack(byte[] buff, int offset)
		{			
            m_Seat = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            m_TotalScore = PackUtility.UnPackFrom<byte>('B', buff, ref offset);

            byte len = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            if (len > 0)
            {
                m_TingHuCardList = new CanHuCardInfo[len];
                for (byte i = 0; i < len; ++i)
                {
                    m_TingHuCardList[i] = new CanHuCardInfo();
                    m_TingHuCardList[i].UnPack(buff, ref offset);
                }
            }
            return true;
		}



    }
}
