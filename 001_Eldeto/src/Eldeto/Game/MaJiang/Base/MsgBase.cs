using System;
using System.Collections.Generic;
using Eldeto.Game.Utility.Convert;

namespace Eldeto.Game.MaJiang.Base
{
    /// <summary>
    /// A game message. On the wire its body is [uint MsgId][Pack() bytes] (ToWireBody /
    /// FromWireBody), carried under MsgMainCode.MSG_MAIN_CODE_GAME / MsgSubCode.MSG_SUB_CODE_GAME.
    /// </summary>
    public class MsgBase
    {
        private const int MAX_BODY_SIZE = 4096;

        private static readonly Dictionary<uint, Type> s_Types = FindMessageTypes();

        protected uint m_MsgId;

        protected MsgBase(uint msgId)
        {
            m_MsgId = msgId;
        }

        public uint MsgId
        {
            get { return m_MsgId; }
        }

        /// <summary>
        /// Writes the fields after the id; a message without fields writes nothing.
        /// </summary>
        public virtual bool Pack(byte[] buff, ref int offset)
        {
            return true;
        }

        /// <summary>
        /// Reads what Pack wrote, starting at offset (just past the id).
        /// </summary>
        public virtual bool UnPack(byte[] buff, int offset)
        {
            return true;
        }

        /// <summary>
        /// A new, empty message of the class that has this id; null for an id no class has.
        /// </summary>
        public static MsgBase Create(uint msgId)
        {
            Type type;
            if (!s_Types.TryGetValue(msgId, out type))
            {
                return null;
            }
            return (MsgBase)Activator.CreateInstance(type);
        }

        public static byte[] ToWireBody(MsgBase msg)
        {
            byte[] buff = new byte[MAX_BODY_SIZE];
            int offset = 0;
            PackUtility.PackInto<uint>('I', msg.MsgId, buff, ref offset);
            msg.Pack(buff, ref offset);
            byte[] body = new byte[offset];
            Array.Copy(buff, body, offset);
            return body;
        }

        /// <summary>
        /// Decodes the body data[offset..offset+length): the id picks the class, UnPack fills it.
        /// Null when the body is shorter than an id or the id is unknown.
        /// </summary>
        public static MsgBase FromWireBody(byte[] data, int offset, int length)
        {
            if (length < PackUtility.PACK_PRE_SIZE_BYTE_NUM)
            {
                return null;
            }
            MsgBase msg = Create(PackUtility.UnPackFrom<uint>('I', data, ref offset));
            if (msg != null)
            {
                msg.UnPack(data, offset);
            }
            return msg;
        }

        /// <summary>
        /// Every concrete message class of this assembly by the id its constructor passes; two
        /// classes with one id throw here.
        /// </summary>
        private static Dictionary<uint, Type> FindMessageTypes()
        {
            Dictionary<uint, Type> types = new Dictionary<uint, Type>(DictionaryUIntKeyComparer.Instance);
            foreach (Type type in typeof(MsgBase).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(MsgBase)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    types.Add(((MsgBase)Activator.CreateInstance(type)).MsgId, type);
                }
            }
            return types;
        }

        protected internal static void PackCards(MjUICardType[] cards, byte[] buff, ref int offset)
        {
            byte[] raw = null;
            if (cards != null)
            {
                raw = new byte[cards.Length];
                for (int i = 0; i < cards.Length; i++)
                {
                    raw[i] = (byte)cards[i];
                }
            }
            PackUtility.PackList<byte>('B', raw, buff, ref offset);
        }

        /// <summary>
        /// A count of 0 reads back as an empty array, not null.
        /// </summary>
        protected internal static MjUICardType[] UnPackCards(byte[] buff, ref int offset)
        {
            MjUICardList list = new MjUICardList(PackUtility.UnPackList<byte>('B', buff, ref offset));
            MjUICardType[] cards = new MjUICardType[list.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i] = list[i];
            }
            return cards;
        }

        protected internal static void PackCardLists(MjUICardList[] lists, byte[] buff, ref int offset)
        {
            byte num = (byte)(lists == null ? 0 : lists.Length);
            PackUtility.PackInto<byte>('B', num, buff, ref offset);
            for (int i = 0; i < num; i++)
            {
                PackUtility.PackList<byte>('B', MjUICardList.Convert(lists[i]), buff, ref offset);
            }
        }

        /// <summary>
        /// Never null, and no entry is null.
        /// </summary>
        protected internal static MjUICardList[] UnPackCardLists(byte[] buff, ref int offset)
        {
            MjUICardList[] lists = new MjUICardList[PackUtility.UnPackFrom<byte>('B', buff, ref offset)];
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = new MjUICardList(PackUtility.UnPackList<byte>('B', buff, ref offset));
            }
            return lists;
        }
    }

    /// <summary>
    /// Game message ids (= MsgBase.MsgId of each class). HALL_USERCHAT is not a game id but the
    /// hall sub id of the chat message (main 3).
    /// </summary>
    public enum MessageCommand : uint
    {
        HALL_USERCHAT = 100,

        MJ_RESULT_WIN = 0x500001,
        MJ_RESULT_WIN_CARD = 0x500002,
        MJ_RESULT_FLOWERPIG = 0x500003,
        MJ_RESULT_SHOW_HAND_CARD = 0x500004,
        MJ_RESULT_DIS_REQ = 0x500005,
        MJ_RESULT_DICHAGE = 0x500006,
        MJ_RESULT_CHANGE_CARD_BEN = 0x500007,
        MJ_RESULT_BURY = 0x500008,
        MJ_RESULT_RESULT = 0x500009,
        MJ_RESULT_NICKNAME = 0x50000A,
        MJ_RESULT_GET_PLAY_CARD_INFO = 0x50000B,
        MJ_RESULT_CHOSE_CARD = 0x50000C,
        MJ_INFORM_HEAP_CARD_NUM = 0x50000D,
        MJ_RESULT_OUTCARD_INFORM_TING = 0x500013,
        GAME_INFORM_TING = 0x500014,

        GAME_USER_READY = 0x500020,
        GAME_PLAY_BANKER_INFO = 0x500021,
        GAME_BEGIN = 0x500022,
        GAME_SET_TURN = 0x500023,
        GAME_SET_STATE = 0x500024,
        GAME_PLAY_SET_PRICE = 0x500025,
        GAME_CLIENT_END = 0x500026,

        MAJIANGGAME_OPERATE_FLAG = 0x500030,
        MAJIANGGAME_DICE = 0x500031,
        MAJIANGGAME_SEND_CARD = 0x500032,
        MAJIANGGAME_GET_CARD = 0x500033,
        MAJIANGGAME_PLAY_CARD = 0x500034,
        MAJIANGGAME_PLAY_GRAB = 0x500035,
        MAJIANGGAME_TRUST = 0x500036,
        MAJIANGGAME_USER_PENG = 0x500037,
        MAJIANGGAME_USER_GANG = 0x500038,
        MAJIANGGAME_USER_HU = 0x500039,
        MAJIANGGAME_USER_CANCEL_GRAB = 0x50003A,

        NN_GAME_SET_PRICE_REQUEST = 0x500040,
        NN_GAME_SET_PRICE_WAIT = 0x500041,
        NN_GAME_SET_PRICE_USER = 0x500042,
        NN_GAME_SET_PRICE_AGREE = 0x500043,
        NN_GAME_SET_PRICE_REFUSE = 0x500044,

        /// <summary>
        /// The table asks for the game's messages (MaJiangGameModule.SendGetGameInfo).
        /// </summary>
        GAME_GET_GAME_INFO = 0x5000FF,
    }

    /// <summary>
    /// The packet ids game messages travel under; distinct from the hall's mains (0-6).
    /// </summary>
    public enum MsgMainCode : byte
    {
        MSG_MAIN_CODE_GAME = 10,
    }

    public enum MsgSubCode : byte
    {
        MSG_SUB_CODE_GAME = 1,
    }

    /// <summary>
    /// Hall (main 3) sub ids the game scene handles itself.
    /// </summary>
    public static class MainMessageCode
    {
        public const byte GAME_PLAY_TIP_TIME = 119;
        public const byte POP_NOTICE_MSG = 101;
    }

    public static class MaJiangGameState
    {
        /// <summary>
        /// A hand is under way from Begin on.
        /// </summary>
        public const MjGameStateType Gaming = MjGameStateType.Begin;
    }
}
