/*
 * Defines the mahjong table's messages as classes that each fix a MessageCommand id through the
 * MsgBase constructor and, where they carry data, write their fields into a byte buffer in Pack
 * and read them back in the same order in UnPack. Pack takes the offset by ref, so the caller's
 * position moves past what was written and nested items can follow one another; UnPack takes it by
 * value and only its own copy advances. Fields go through PackUtility with a format character
 * matching the type: 'B' with byte, 'I' with uint, 'i' with int, 'H' with ushort. Tile arrays and
 * tile lists go through inherited PackCards/UnPackCards and PackCardLists/UnPackCardLists helpers.
 * Abstract bases (MsgBankerSeat, MsgSeatCard, MsgOperCard) hold one layout for several command
 * ids, and classes without Pack or UnPack declare no fields of their own.
 */
using System.Collections.Generic;
using Eldeto.Game.Utility.Convert;

namespace Eldeto.Game.MaJiang.Base
{
    /// <summary>
    /// The state travels as one byte, so MjGameStateType values must fit 0-255; UnPack casts the
    /// byte back to the enum without checking that it names a defined member.
    /// </summary>
    public class MsgGameState : MsgBase
    {
        public MsgGameState() : base((uint)MessageCommand.GAME_SET_STATE)
        {
        }

        public MjGameStateType GameState { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)GameState, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            GameState = (MjGameStateType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// The four nicknames by seat.
    /// </summary>
    public class MsgUserName : MsgBase
    {
        /// <summary>
        /// Starting with four empty strings means Pack always has four entries to write even if no
        /// name was set; the array length, not a count on the wire, decides how many names Pack
        /// writes and UnPack expects.
        /// </summary>
        private string[] m_Names = new string[] { "", "", "", "" };

        public MsgUserName() : base((uint)MessageCommand.MJ_RESULT_NICKNAME)
        {
        }

        /// <summary>
        /// The seat's byte value is the array index, so only seats 0-3 are valid here; a seat whose
        /// value is 4 or more throws IndexOutOfRangeException on get or set.
        /// </summary>
        public string this[SitDirection seat]
        {
            get { return m_Names[(byte)seat]; }
            set { m_Names[(byte)seat] = value; }
        }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // Names go out in seat order 0 to 3, each through PackString with a 'B' prefix, and
            // UnPack reads them back in that order into the same slots.
            for (int i = 0; i < m_Names.Length; i++)
            {
                PackUtility.PackString('B', m_Names[i], buff, ref offset);
            }
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            for (int i = 0; i < m_Names.Length; i++)
            {
                m_Names[i] = PackUtility.UnPackString('B', buff, ref offset);
            }
            return true;
        }
    }

    /// <summary>
    /// A seat is ready; the client sends it for itself as the ready request.
    /// </summary>
    public class MsgUserReady : MsgBase
    {
        public MsgUserReady() : base((uint)MessageCommand.GAME_USER_READY)
        {
        }

        /// <summary>
        /// One byte on the wire; when the client sends its own ready request it fills this with its
        /// own seat.
        /// </summary>
        public SitDirection Idx { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Idx, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Idx = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// The banker's seat, sent as GAME_PLAY_BANKER_INFO and as GAME_BEGIN.
    /// </summary>
    public abstract class MsgBankerSeat : MsgBase
    {
        /// <summary>
        /// Each subclass passes its own command id while the body, a single seat byte, stays the
        /// same, so the receiver can only tell GAME_PLAY_BANKER_INFO from GAME_BEGIN by the id.
        /// </summary>
        protected MsgBankerSeat(uint msgId) : base(msgId)
        {
        }

        public SitDirection Banker { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Banker, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Banker = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Declares nothing of its own; it differs from MsgGameBegin2 only in the command id it passes
    /// down.
    /// </summary>
    public class MsgBanker : MsgBankerSeat
    {
        public MsgBanker() : base((uint)MessageCommand.GAME_PLAY_BANKER_INFO)
        {
        }
    }

    public class MsgGameBegin2 : MsgBankerSeat
    {
        public MsgGameBegin2() : base((uint)MessageCommand.GAME_BEGIN)
        {
        }
    }

    /// <summary>
    /// The banker's dice, each 1-6.
    /// </summary>
    public class MsgMjDice : MsgBase
    {
        public MsgMjDice() : base((uint)MessageCommand.MAJIANGGAME_DICE)
        {
        }

        /// <summary>
        /// Kept as int but written as one byte each, so only values 0-255 survive a round trip;
        /// dice of 1-6 stay well inside that range.
        /// </summary>
        public int Dice1 { get; set; }
        public int Dice2 { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Dice1, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Dice2, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Dice1 = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Dice2 = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// A seat's dealt hand (BACK for hidden tiles).
    /// </summary>
    public class MsgMjDealCards : MsgBase
    {
        public MsgMjDealCards() : base((uint)MessageCommand.MAJIANGGAME_SEND_CARD)
        {
        }

        public SitDirection Turn { get; set; }
        public MjUICardType[] MyCards { get; set; }

        /// <summary>
        /// The seat byte comes first and the tile array second; UnPack must read them in the same
        /// order, since the card helper starts wherever the offset stands after the seat.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Turn, buff, ref offset);
            PackCards(MyCards, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Turn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            MyCards = UnPackCards(buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Server: choose three tiles now. Also the client's request for its hand state.
    /// </summary>
    public class MsgCheckHandCards : MsgBase
    {
        /// <summary>
        /// Declares no fields and no Pack or UnPack, so the command id alone tells the prompt
        /// apart; the same class serves the server's prompt and the client's request.
        /// </summary>
        public MsgCheckHandCards() : base((uint)MessageCommand.MJ_RESULT_SHOW_HAND_CARD)
        {
        }
    }

    /// <summary>
    /// The three tiles a seat gives away: the client's choice, and the server's echo per seat
    /// (NULLs for other seats are allowed).
    /// </summary>
    public class MsgChooseCards : MsgBase
    {
        public MsgChooseCards() : base((uint)MessageCommand.MJ_RESULT_DIS_REQ)
        {
        }

        public SitDirection Idx { get; set; }
        public MjUICardType[] ChooseCards { get; set; }

        /// <summary>
        /// Idx goes first so a reader knows whose tiles follow; for other seats the tile array may
        /// hold NULL entries, so the layout is the same whether or not the tiles are shown.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Idx, buff, ref offset);
            PackCards(ChooseCards, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Idx = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            ChooseCards = UnPackCards(buff, ref offset);
            return true;
        }

        /// <summary>
        /// A null ChooseCards prints as "null" instead of throwing; otherwise each tile's name is
        /// joined with commas, so three tiles give three comma-separated names after the seat.
        /// </summary>
        public override string ToString()
        {
            return string.Format("MsgChooseCards [Idx={0}, ChooseCards={1}]", Idx,
                ChooseCards == null ? "null" : string.Join(",", System.Array.ConvertAll(ChooseCards, c => c.ToString())));
        }
    }

    /// <summary>
    /// The swap dice, each 1-6: an odd sum swaps across, sum % 4 == 2 anticlockwise, else
    /// clockwise.
    /// </summary>
    public class MsgDiceChangeCard : MsgBase
    {
        public MsgDiceChangeCard() : base((uint)MessageCommand.MJ_RESULT_DICHAGE)
        {
        }

        /// <summary>
        /// By the rule above, 3 and 4 sum to 7, odd, so tiles swap across; 2 and 4 give 6, and 6 %
        /// 4 == 2, so anticlockwise; 4 and 4 give 8, and 8 % 4 == 0, so clockwise.
        /// </summary>
        public int Dice1 { get; set; }
        public int Dice2 { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Dice1, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Dice2, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Dice1 = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Dice2 = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// The three tiles the player receives in the swap.
    /// </summary>
    public class MsgShowChangeCard : MsgBase
    {
        public MsgShowChangeCard() : base((uint)MessageCommand.MJ_RESULT_CHANGE_CARD_BEN)
        {
        }

        public MjUICardType[] ChangedCards { get; set; }

        /// <summary>
        /// Only the tile array is written, with no seat byte, since the message goes to the
        /// receiving player alone.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackCards(ChangedCards, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            ChangedCards = UnPackCards(buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Whose turn it is, and the seconds he has.
    /// </summary>
    public class MsgGameSetTurn : MsgBase
    {
        public MsgGameSetTurn() : base((uint)MessageCommand.GAME_SET_TURN)
        {
        }

        public SitDirection NewTurn { get; set; }
        /// <summary>
        /// Timeout is an int in memory but a single byte on the wire, so it must stay within 0-255
        /// seconds; for example (byte)300 is 44, and 44 is what UnPack would return.
        /// </summary>
        public int Timeout { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)NewTurn, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Timeout, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            NewTurn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Timeout = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// A seat and a tile: a draw (GET_CARD) or a discard (PLAY_CARD).
    /// </summary>
    public abstract class MsgSeatCard : MsgBase
    {
        /// <summary>
        /// MsgMjNewCard and MsgMjPlayCard share this body of two bytes, the seat and then the tile,
        /// and differ only by command id.
        /// </summary>
        protected MsgSeatCard(uint msgId) : base(msgId)
        {
        }

        public SitDirection Turn { get; set; }
        public MjUICardType Card { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Turn, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Card, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Turn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            Card = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// A seat draws Card (a real tile only for the player's own seat).
    /// </summary>
    public class MsgMjNewCard : MsgSeatCard
    {
        public MsgMjNewCard() : base((uint)MessageCommand.MAJIANGGAME_GET_CARD)
        {
        }
    }

    /// <summary>
    /// A discard: the client's request, and the server's broadcast (to the discarder too).
    /// </summary>
    public class MsgMjPlayCard : MsgSeatCard
    {
        public MsgMjPlayCard() : base((uint)MessageCommand.MAJIANGGAME_PLAY_CARD)
        {
        }

        public override string ToString()
        {
            // Prints the enum names of Turn and Card, which is easier to read in logs than the raw
            // bytes.
            return string.Format("MsgMjPlayCard [Turn={0}, Card={1}]", Turn, Card);
        }
    }

    /// <summary>
    /// What the player may do now. Flag holds MJ_GRABTYPE_* bits; OperCards lists the kong tiles
    /// by kind: MJ_GRABTYPE_GANG_ZG (on the discard), MJ_GRABTYPE_GANG_AN, MJ_GRABTYPE_GANG_MX.
    /// </summary>
    public class MsgMjOperFlag : MsgBase
    {
        public MsgMjOperFlag() : base((uint)MessageCommand.MAJIANGGAME_OPERATE_FLAG)
        {
            // The dictionary is built once here with DictionaryMjBaseDefKeyComparer.Instance, so
            // keys are matched by that comparer; UnPack reuses this same instance by clearing it
            // rather than replacing it.
            OperCards = new Dictionary<MjBaseDef, MjUICardList>(DictionaryMjBaseDefKeyComparer.Instance);
        }

        /// <summary>
        /// Flag can hold several MJ_GRABTYPE_* bits at once, and each IsCan* property tests its own
        /// mask on its own, so a flag with both the peng and hu bits set answers true to both.
        /// </summary>
        public MjBaseDef Flag { get; set; }
        public MjUICardType PlayedCard { get; set; }
        public Dictionary<MjBaseDef, MjUICardList> OperCards { get; set; }

        public bool IsCanPeng
        {
            get { return (Flag & MjBaseDef.MJ_GRABTYPE_PENG) != 0; }
        }

        public bool IsCanGang
        {
            // True whenever any bit of MJ_GRABTYPE_GANG is set; which kong kinds are on offer is
            // read from the OperCards keys, not from this property.
            get { return (Flag & MjBaseDef.MJ_GRABTYPE_GANG) != 0; }
        }

        public bool IsCanTing
        {
            get { return (Flag & MjBaseDef.MJ_GRABTYPE_TING) != 0; }
        }

        public bool IsCanHu
        {
            get { return (Flag & MjBaseDef.MJ_GRABTYPE_HU) != 0; }
        }

        /// <summary>
        /// Layout: Flag as uint, the played tile as a byte, the entry count as a byte, then for
        /// each entry its key as uint followed by its tile list as a byte list. OperCards must not
        /// be null here, and the count has to fit a byte.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<uint>('I', (uint)Flag, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)PlayedCard, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)OperCards.Count, buff, ref offset);
            // Entries follow the dictionary's enumeration order; the reader does not rely on that
            // order, since it files each list under the key sent just before it.
            foreach (KeyValuePair<MjBaseDef, MjUICardList> pair in OperCards)
            {
                PackUtility.PackInto<uint>('I', (uint)pair.Key, buff, ref offset);
                PackUtility.PackList<byte>('B', MjUICardList.Convert(pair.Value), buff, ref offset);
            }
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Flag = (MjBaseDef)PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            PlayedCard = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            byte num = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            // Clearing first stops entries from an earlier decode of the same object from staying
            // in the dictionary next to the new ones.
            OperCards.Clear();
            for (int i = 0; i < num; i++)
            {
                MjBaseDef key = (MjBaseDef)PackUtility.UnPackFrom<uint>('I', buff, ref offset);
                // Assignment through the indexer means a key sent twice keeps the later list
                // instead of throwing, as Add would.
                OperCards[key] = new MjUICardList(PackUtility.UnPackList<byte>('B', buff, ref offset));
            }
            return true;
        }
    }

    /// <summary>
    /// A claim of the tile OperCard: peng or hu.
    /// </summary>
    public abstract class MsgOperCard : MsgBase
    {
        /// <summary>
        /// Peng and hu share this one-byte body, the claimed tile; only the command id says which
        /// claim it is.
        /// </summary>
        protected MsgOperCard(uint msgId) : base(msgId)
        {
        }

        public MjUICardType OperCard { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)OperCard, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            OperCard = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    public class MsgMjUserPeng : MsgOperCard
    {
        public MsgMjUserPeng() : base((uint)MessageCommand.MAJIANGGAME_USER_PENG)
        {
        }
    }

    /// <summary>
    /// GangOper: MJ_GRABTYPE_GANG_ZG (on the discard), MJ_GRABTYPE_GANG_AN or MJ_GRABTYPE_GANG_MX.
    /// </summary>
    public class MsgMjUserGang : MsgBase
    {
        public MsgMjUserGang() : base((uint)MessageCommand.MAJIANGGAME_USER_GANG)
        {
        }

        public MjBaseDef GangOper { get; set; }
        public MjUICardType OperCard { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // The kong kind is written as a uint, the same width as the keys of
            // MsgMjOperFlag.OperCards, followed by the tile as a byte.
            PackUtility.PackInto<uint>('I', (uint)GangOper, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)OperCard, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            GangOper = (MjBaseDef)PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            OperCard = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    public class MsgMjUserHu : MsgOperCard
    {
        public MsgMjUserHu() : base((uint)MessageCommand.MAJIANGGAME_USER_HU)
        {
        }
    }

    /// <summary>
    /// The player passes on what the last operate flag offered.
    /// </summary>
    public class MsgMjUserCancelGrab : MsgBase
    {
        /// <summary>
        /// Declares no fields; the command id alone carries the decline.
        /// </summary>
        public MsgMjUserCancelGrab() : base((uint)MessageCommand.MAJIANGGAME_USER_CANCEL_GRAB)
        {
        }
    }

    /// <summary>
    /// A claim made: OperTurn claims OperCard with OperID (PENG, GANG_ZG, GANG_MX, GANG_AN,
    /// TING or HU) from DestTurn (the discarder; the claimer itself for GANG_AN / GANG_MX).
    /// </summary>
    public class MsgMjPlayGrab : MsgBase
    {
        public MsgMjPlayGrab() : base((uint)MessageCommand.MAJIANGGAME_PLAY_GRAB)
        {
        }

        public MjBaseDef OperID { get; set; }
        public SitDirection OperTurn { get; set; }
        public SitDirection DestTurn { get; set; }
        public MjUICardType OperCard { get; set; }

        /// <summary>
        /// Layout: OperID as uint, then OperTurn, DestTurn and OperCard as a byte each; UnPack
        /// reads the same four in the same order.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<uint>('I', (uint)OperID, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)OperTurn, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)DestTurn, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)OperCard, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            OperID = (MjBaseDef)PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            OperTurn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            DestTurn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            OperCard = (MjUICardType)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Tiles left in the wall.
    /// </summary>
    public class MsgShowWallNum : MsgBase
    {
        public MsgShowWallNum() : base((uint)MessageCommand.MJ_RESULT_BURY)
        {
        }

        public int Num { get; set; }

        /// <summary>
        /// Kept as int but sent as one byte, so only counts from 0 to 255 pass through unchanged.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Num, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Num = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Auto-play of a seat switched on or off, both ways.
    /// </summary>
    public class MsgTrustBtn : MsgBase
    {
        public MsgTrustBtn() : base((uint)MessageCommand.MAJIANGGAME_TRUST)
        {
        }

        public bool IsTrust { get; set; }
        public SitDirection Seat { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // True goes out as 1 and false as 0, then the seat byte; UnPack treats any nonzero
            // first byte as true.
            PackUtility.PackInto<byte>('B', (byte)(IsTrust ? 1 : 0), buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Seat, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            IsTrust = PackUtility.UnPackFrom<byte>('B', buff, ref offset) != 0;
            Seat = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    public class MsgFlowerPig : MsgBase
    {
        public MsgFlowerPig() : base((uint)MessageCommand.MJ_RESULT_FLOWERPIG)
        {
        }

        public bool IsPig { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // One byte, 1 for true and 0 for false; on reading, any nonzero byte counts as true.
            PackUtility.PackInto<byte>('B', (byte)(IsPig ? 1 : 0), buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            IsPig = PackUtility.UnPackFrom<byte>('B', buff, ref offset) != 0;
            return true;
        }
    }

    /// <summary>
    /// The player is to set the base score: the scores and timeouts he may pick (3 or more each).
    /// </summary>
    public class MsgRequstBaseScoreSetting : MsgBase
    {
        public MsgRequstBaseScoreSetting() : base((uint)MessageCommand.NN_GAME_SET_PRICE_REQUEST)
        {
        }

        public uint[] CanSetScores { get; set; }
        public byte[] CanSetTimeout { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // Both lists go out through PackList, scores with the 'I' format and timeouts with
            // 'B', and are read back in that order; nothing here ties the two arrays to the same
            // length.
            PackUtility.PackList<uint>('I', CanSetScores, buff, ref offset);
            PackUtility.PackList<byte>('B', CanSetTimeout, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            CanSetScores = PackUtility.UnPackList<uint>('I', buff, ref offset);
            CanSetTimeout = PackUtility.UnPackList<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Another seat is setting the base score.
    /// </summary>
    public class MsgWaitBaseScoreSetting : MsgBase
    {
        public MsgWaitBaseScoreSetting() : base((uint)MessageCommand.NN_GAME_SET_PRICE_WAIT)
        {
        }
    }

    /// <summary>
    /// The base score a seat set: the client's choice and the server's notice to the others.
    /// </summary>
    public class MsgUserScoreSetting : MsgBase
    {
        public MsgUserScoreSetting() : base((uint)MessageCommand.NN_GAME_SET_PRICE_USER)
        {
        }

        public uint BaseScore { get; set; }
        public byte TimeOut { get; set; }
        public SitDirection UserIdx { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // Layout: BaseScore as uint, then TimeOut and the seat as a byte each; the same class
            // serves the client's choice and the server's notice, so both sides use this layout.
            PackUtility.PackInto<uint>('I', BaseScore, buff, ref offset);
            PackUtility.PackInto<byte>('B', TimeOut, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)UserIdx, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            BaseScore = PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            TimeOut = PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            UserIdx = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Agree and refuse declare no fields of their own; only their command ids set them apart.
    /// </summary>
    public class MsgUserAgreeScoreSet : MsgBase
    {
        public MsgUserAgreeScoreSet() : base((uint)MessageCommand.NN_GAME_SET_PRICE_AGREE)
        {
        }
    }

    public class MsgUserRefuseScoreSet : MsgBase
    {
        public MsgUserRefuseScoreSet() : base((uint)MessageCommand.NN_GAME_SET_PRICE_REFUSE)
        {
        }
    }

    public class MsgBaseScore : MsgBase
    {
        public MsgBaseScore() : base((uint)MessageCommand.GAME_PLAY_SET_PRICE)
        {
        }

        public uint Score { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<uint>('I', Score, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Score = PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// The end of a hand: one result per seat, each with ExtendDefine, as a pickled block in the
    /// way of MsgUserHu.
    /// </summary>
    public class MsgMjGameResult : MsgBase
    {
        public MsgMjGameResult() : base((uint)MessageCommand.MJ_RESULT_RESULT)
        {
        }

        public MjBaseResult[] HuRstList { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // MjBaseResult.Dumps turns the whole result array into one string, which PackString
            // writes behind an 'H' prefix.
            PackUtility.PackString('H', MjBaseResult.Dumps(HuRstList), buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            // UnPack reads the 'H' prefix itself as the block's length and passes the raw bytes to
            // Loads, rather than decoding them as a string first.
            int len = PackUtility.UnPackFrom<ushort>('H', buff, ref offset);
            // Loads gets the buffer, the start of the block just after the prefix, its length and
            // this message's id; offset is not advanced past the block, since nothing follows it.
            HuRstList = MjBaseResult.Loads(buff, offset, len, m_MsgId);
            return true;
        }
    }

    /// <summary>
    /// The player closed the score sheet.
    /// </summary>
    public class MsgClientGameEnd : MsgBase
    {
        public MsgClientGameEnd() : base((uint)MessageCommand.GAME_CLIENT_END)
        {
        }
    }

    /// <summary>
    /// The table asks for the game's messages; the body is the id alone.
    /// </summary>
    public class MsgGetGameInfo : MsgBase
    {
        public MsgGetGameInfo() : base((uint)MessageCommand.GAME_GET_GAME_INFO)
        {
        }
    }

    /// <summary>
    /// Re-entry: the state of the hand under way.
    /// </summary>
    public class MsgMjExtendInfo : MsgBase
    {
        public MsgMjExtendInfo() : base((uint)MessageCommand.MJ_INFORM_HEAP_CARD_NUM)
        {
        }

        public SitDirection Banker { get; set; }
        public int LeftTimeOut { get; set; }
        public uint BaseScore { get; set; }
        /// <summary>
        /// Holds the same kind of MJ_GRABTYPE_* bit set as MsgMjOperFlag.Flag, for the player's
        /// options in the hand under way.
        /// </summary>
        public MjBaseDef MyOperFlag { get; set; }
        public SitDirection Turn { get; set; }

        /// <summary>
        /// Layout: Banker byte, LeftTimeOut as a signed int ('i', wider than the byte timeout of
        /// MsgGameSetTurn), BaseScore and MyOperFlag as uint, then the Turn byte.
        /// </summary>
        public override bool Pack(byte[] buff, ref int offset)
        {
            PackUtility.PackInto<byte>('B', (byte)Banker, buff, ref offset);
            PackUtility.PackInto<int>('i', LeftTimeOut, buff, ref offset);
            PackUtility.PackInto<uint>('I', BaseScore, buff, ref offset);
            PackUtility.PackInto<uint>('I', (uint)MyOperFlag, buff, ref offset);
            PackUtility.PackInto<byte>('B', (byte)Turn, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            Banker = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            LeftTimeOut = PackUtility.UnPackFrom<int>('i', buff, ref offset);
            BaseScore = PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            MyOperFlag = (MjBaseDef)PackUtility.UnPackFrom<uint>('I', buff, ref offset);
            Turn = (SitDirection)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            return true;
        }
    }

    /// <summary>
    /// Re-entry: every seat's hand, discards and claimed sets, indexed by seat. The arrays are never
    /// null after UnPack.
    /// </summary>
    public class MsgMjPlayCardInfo : MsgBase
    {
        public MsgMjPlayCardInfo() : base((uint)MessageCommand.MJ_RESULT_GET_PLAY_CARD_INFO)
        {
        }

        public MjUICardList[] CardHand { get; set; }
        public MjUICardList[] CardRiver { get; set; }
        public MjPileInfoList[] CardPiles { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // Hands, then discards, go through the inherited list helper; the piles are written
            // below by hand because each MjPileInfo packs itself.
            PackCardLists(CardHand, buff, ref offset);
            PackCardLists(CardRiver, buff, ref offset);
            // A null CardPiles is written as zero seats and a null seat entry as zero piles.
            // Example: seats holding one pile and no piles give the bytes 2, 1, the pile's own
            // bytes, then 0.
            byte num = (byte)(CardPiles == null ? 0 : CardPiles.Length);
            PackUtility.PackInto<byte>('B', num, buff, ref offset);
            for (int i = 0; i < num; i++)
            {
                byte piles = (byte)(CardPiles[i] == null ? 0 : CardPiles[i].Length);
                PackUtility.PackInto<byte>('B', piles, buff, ref offset);
                for (int j = 0; j < piles; j++)
                {
                    // Each pile writes itself and moves the shared offset, so the next pile or
                    // seat count lands right after it.
                    CardPiles[i][j].Pack(buff, ref offset);
                }
            }
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            CardHand = UnPackCardLists(buff, ref offset);
            CardRiver = UnPackCardLists(buff, ref offset);
            // Arrays are sized from the count bytes, so CardPiles and each seat's pile list exist
            // even when a count is zero; this is why CardPiles is never null after UnPack.
            CardPiles = new MjPileInfoList[PackUtility.UnPackFrom<byte>('B', buff, ref offset)];
            for (int i = 0; i < CardPiles.Length; i++)
            {
                MjPileInfo[] piles = new MjPileInfo[PackUtility.UnPackFrom<byte>('B', buff, ref offset)];
                for (int j = 0; j < piles.Length; j++)
                {
                    // Each pile is created fresh and filled by its own UnPack, which takes offset
                    // by ref and so moves this method's position past the pile.
                    piles[j] = new MjPileInfo();
                    piles[j].UnPack(buff, ref offset);
                }
                CardPiles[i] = new MjPileInfoList(piles);
            }
            return true;
        }
    }

    /// <summary>
    /// Re-entry during the swap: its stage and the player's three chosen tiles (NULLs if none).
    /// </summary>
    public class MsgChangCardUserComeIn2 : MsgBase
    {
        /// <summary>
        /// As a byte enum without explicit values, the members' order fixes their wire values 0 to
        /// 5, so inserting a stage would shift every later value and break agreement with the
        /// sender.
        /// </summary>
        public enum ProcessState : byte
        {
            Begin,
            WaitingChoose,
            Dice,
            Move,
            Show,
            End
        }

        public MsgChangCardUserComeIn2() : base((uint)MessageCommand.MJ_RESULT_CHOSE_CARD)
        {
        }

        public ProcessState ModuleProcess { get; set; }
        public MjUICardType[] ChangeCards { get; set; }

        public override bool Pack(byte[] buff, ref int offset)
        {
            // The stage byte comes first, then the tile array through the card helper; UnPack
            // reads them in this order.
            PackUtility.PackInto<byte>('B', (byte)ModuleProcess, buff, ref offset);
            PackCards(ChangeCards, buff, ref offset);
            return true;
        }

        public override bool UnPack(byte[] buff, int offset)
        {
            ModuleProcess = (ProcessState)PackUtility.UnPackFrom<byte>('B', buff, ref offset);
            ChangeCards = UnPackCards(buff, ref offset);
            return true;
        }
    }
}
