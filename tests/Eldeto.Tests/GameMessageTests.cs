/*
 * Round-trips game messages through MsgBase.ToWireBody and FromWireBody, result rows through Dumps
 * and Loads, and single values through PackUtility and PickleUtility. It then checks the mahjong
 * tile conversions, sorting and list removal the table uses. The static constructor registers
 * code-page encodings before any test in the class packs text. Result builds scoring rows whose
 * extra fields are fixed numbers, so later asserts can read those numbers back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Eldeto.Game.MaJiang.Base;
using Eldeto.Game.Utility.Convert;
using Xunit;

namespace Eldeto.Tests
{
    /// <summary>
    /// The game messages and the tile model the table rests on.
    /// </summary>
    public class GameMessageTests
    {
        /// <summary>
        /// CodePagesEncodingProvider makes the legacy code-page encodings available to
        /// Encoding.GetEncoding on .NET Core, where only a few are built in; a static constructor
        /// registers it once, before the class is first used.
        /// </summary>
        static GameMessageTests()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// A nonzero total adds ExtendInfo with fixed PigScore -16, CjScore 200 and LoseScore -300;
        /// a total of 0 leaves ExtendDefine null, which the result-block test checks for the third
        /// seat.
        /// </summary>
        private static MjBaseResult Result(int fangPao, int score, HuTypes huType, int total)
        {
            MjBaseResult r = new MjBaseResult();
            r.FangPao = fangPao;
            r.Score = score;
            r.HuCard = MjUICardType.TONG_9;
            r.HuType = huType;
            if (total != 0)
            {
                r.ExtendDefine = new MjBaseResult.ExtendInfo();
                r.ExtendDefine.TotalScore = total;
                r.ExtendDefine.PigScore = -16;
                r.ExtendDefine.CjScore = 200;
                r.ExtendDefine.LoseScore = -300;
            }
            return r;
        }

        private static MaJiangPai Pai(MjUICardType card)
        {
            return MaJiangPai.Convert(card);
        }

        [Fact]
        public void HuMessageSurvivesTheWireBody()
        {
            MsgUserHu hu = new MsgUserHu();
            hu.EndType = MjEndType.Normal;
            // The third seat's result is null, to check that a missing entry comes back as null
            // while the fourth seat keeps its own score of -16.
            hu.HuRstList = new MjBaseResult[] { Result(-1, 24, HuTypes.QINGDDH | HuTypes.ZM, 0), Result(0, -8, HuTypes.NULL, 0), null, Result(0, -16, HuTypes.NULL, 0) };
            hu.CardHand = new MjUICardList[] { new MjUICardList(new byte[] { 0, 10, 28 }), new MjUICardList(new byte[] { 53 }) };
            MjPileInfo pile = new MjPileInfo();
            pile.OperType = MjBaseDef.MJ_GRABTYPE_PENG;
            pile.Card = MjUICardType.WAN_5;
            pile.FromSeat = SitDirection.North;
            pile.Owner = SitDirection.East;
            hu.CardPiles = new MjPileInfoList[] { new MjPileInfoList(new MjPileInfo[] { pile }) };

            byte[] body = MsgBase.ToWireBody(hu);
            // The body starts with the command id, read here as a four-byte value by BitConverter
            // in machine byte order.
            Assert.Equal((uint)MessageCommand.MJ_RESULT_WIN, BitConverter.ToUInt32(body, 0));
            MsgUserHu back = (MsgUserHu)MsgBase.FromWireBody(body, 0, body.Length);

            Assert.Equal(4, back.HuRstList.Length);
            Assert.Null(back.HuRstList[2]);
            Assert.Equal(-1, back.HuRstList[0].FangPao);
            Assert.Equal(HuTypes.QINGDDH | HuTypes.ZM, back.HuRstList[0].HuType);
            Assert.Equal(MjUICardType.TONG_9, back.HuRstList[0].HuCard);
            Assert.Equal(-16, back.HuRstList[3].Score);
            Assert.Equal(MjUICardType.TONG_9, back.CardHand[0][2]);
            Assert.Equal(MjUICardType.BACK, back.CardHand[1][0]);
            // The peng taken from North by East is expected to show as coming from the Left once
            // converted to a meld.
            MajiangPengGang meld = MajiangPengGang.Convert(back.CardPiles[0][0]);
            Assert.Equal(PengGangType.peng, meld.Type);
            Assert.Equal(Orientation.Left, meld.PaiFromWhere);
        }

        [Fact]
        public void ResultBlockIsSingleByteAndKeepsExtendInfoBySeat()
        {
            MjBaseResult[] results = { Result(-1, 300, HuTypes.BASE, 150), Result(2, -150, HuTypes.NULL, -150), Result(0, 0, HuTypes.NULL, 0), Result(0, 93, HuTypes.DDH, 85) };
            string block = MjBaseResult.Dumps(results);
            byte[] bytes = PackUtility.GetBytes(block);
            // Equal lengths mean every character of the dumped block packed to exactly one byte.
            Assert.Equal(block.Length, bytes.Length);

            // Four rows come back, with ExtendDefine only where the total was nonzero; for
            // example, seat 1 keeps LoseScore -300 and seat 3 keeps PigScore -16 from Result.
            MjBaseResult[] back = MjBaseResult.Loads(bytes, 0, bytes.Length, (uint)MessageCommand.MJ_RESULT_RESULT);
            Assert.Equal(4, back.Length);
            Assert.Equal(150, back[0].ExtendDefine.TotalScore);
            Assert.Equal(-150, back[1].Score);
            Assert.Equal(-300, back[1].ExtendDefine.LoseScore);
            Assert.Equal(200, back[1].ExtendDefine.CjScore);
            Assert.Null(back[2].ExtendDefine);
            Assert.Equal(93, back[3].Score);
            Assert.Equal(-16, back[3].ExtendDefine.PigScore);
        }

        [Fact]
        public void PackedNamesAndCharsReadBackOrRefuseToPack()
        {
            MsgUserName names = new MsgUserName();
            // 255 is the most a one-byte length prefix can hold, so this string still round-trips
            // at full length.
            names[SitDirection.East] = new string('x', 255);
            byte[] body = MsgBase.ToWireBody(names);
            Assert.Equal(255, ((MsgUserName)MsgBase.FromWireBody(body, 0, body.Length))[SitDirection.East].Length);
            names[SitDirection.East] = new string('x', 300);
            Assert.Throws<ArgumentException>(() => MsgBase.ToWireBody(names)); // a one-byte prefix can't say 300

            int offset = 0;
            // Unpacking a char with the 's' format reads one byte, 0x41 as 'A', and moves offset
            // by 1, leaving the second byte unread.
            Assert.Equal('A', PackUtility.UnPackFrom<char>('s', new byte[] { 0x41, 0x07 }, ref offset));
            Assert.Equal(1, offset);
        }

        [Fact]
        public void PickledIntegersAndLongStringsKeepOneCharPerByte()
        {
            // The values cover -1, a negative beyond one byte, and 0x12345 (74565), which needs
            // more than 16 bits.
            foreach (int v in new int[] { -1, -300, 0x12345 })
            {
                // Casting each pickled char to a byte keeps only its low 8 bits, so the round trip
                // passes only if PkInt emits chars below 256; pos ending at bytes.Length shows
                // that UnPkInt consumed the whole encoding.
                byte[] bytes = Array.ConvertAll(PickleUtility.PkInt(v).ToCharArray(), c => (byte)c);
                int pos = 0;
                Assert.Equal(v, PickleUtility.UnPkInt(bytes, ref pos));
                Assert.Equal(bytes.Length, pos);
            }
            string text = new string('a', 200);
            // The 200-character string must survive the same one-char-per-byte cast after
            // PkString.
            byte[] pickled = Array.ConvertAll(PickleUtility.PkString(text).ToCharArray(), c => (byte)c);
            int at = 0;
            Assert.Equal(text, PickleUtility.UnPkString(pickled, ref at));
        }

        [Fact]
        public void EveryCommandIdBuildsTheClassOfThatId()
        {
            foreach (MessageCommand id in Enum.GetValues(typeof(MessageCommand)))
            {
                if (id == MessageCommand.HALL_USERCHAT)
                {
                    continue;
                }
                // Every other MessageCommand value must build a message whose MsgId is that same
                // value; an enum alias that shares a value is just checked twice.
                MsgBase msg = MsgBase.Create((uint)id);
                Assert.True(msg != null, id + " has no class");
                Assert.Equal((uint)id, msg.MsgId);
            }
        }

        [Fact]
        public void OperFlagKeepsKongListsAndGivesTheButtons()
        {
            MsgMjOperFlag flag = new MsgMjOperFlag();
            // Flag combines the PENG and GANG_ZG bits, and OperCards holds the kong list under the
            // GANG_ZG key, which must survive the round trip.
            flag.Flag = MjBaseDef.MJ_GRABTYPE_PENG | MjBaseDef.MJ_GRABTYPE_GANG_ZG;
            flag.PlayedCard = MjUICardType.TIAO_3;
            flag.OperCards[MjBaseDef.MJ_GRABTYPE_GANG_ZG] = new MjUICardList(new byte[] { (byte)MjUICardType.TIAO_3 });

            byte[] body = MsgBase.ToWireBody(flag);
            MsgMjOperFlag back = (MsgMjOperFlag)MsgBase.FromWireBody(body, 0, body.Length);

            // Only the peng and gang buttons are expected on after the round trip; the hu and ting
            // bits were never set in Flag.
            Assert.True(back.IsCanPeng && back.IsCanGang);
            Assert.False(back.IsCanHu || back.IsCanTing);
            Assert.Equal(MjUICardType.TIAO_3, back.OperCards[MjBaseDef.MJ_GRABTYPE_GANG_ZG][0]);
        }

        [Fact]
        public void TileNumbersSpritesAndBacksConvert()
        {
            MaJiangPai tiao7 = Pai(MjUICardType.TIAO_7);
            Assert.Equal(MaJiangPaiTypes.Tiao, tiao7.MjType);
            Assert.Equal(MaJiangPaiValues.V7, tiao7.MjValue);
            // Conversion goes both ways: the tile gives back TIAO_7, and the sprite name tiao-7
            // parsed by getMJByName compares equal to it.
            Assert.Equal(MjUICardType.TIAO_7, MaJiangPai.Convert(tiao7));
            Assert.Equal("tiao-7", tiao7.getSpriteName());
            Assert.Equal(0, MaJiangPaiDefaultComparer.CompareTo(tiao7, MaJiangPai.getMJByName("tiao-7")));
            Assert.Equal(MaJiangPaiTypes.Back, Pai(MjUICardType.BACK).MjType);
            Assert.Equal(MaJiangPaiTypes.Back, Pai(MjUICardType.NULL).MjType);
        }

        [Fact]
        public void TilesSortBySuitThenRank()
        {
            List<MaJiangPai> hand = new List<MaJiangPai> { Pai(MjUICardType.TONG_1), Pai(MjUICardType.WAN_9), Pai(MjUICardType.TIAO_1), Pai(MjUICardType.WAN_1) };
            // The expected order wan-1, wan-9, tiao-1, tong-1 shows that suit decides first and
            // rank only within a suit, since wan-9 still comes before tiao-1.
            hand.Sort(MaJiangPaiDefaultComparer.Instance);
            Assert.Equal(new[] { "wan-1", "wan-9", "tiao-1", "tong-1" }, hand.ConvertAll(p => p.getSpriteName()).ToArray());
        }

        [Fact]
        public void RemoveFromListTakesMatchesThenTheFront()
        {
            List<MaJiangPai> hand = new List<MaJiangPai> { Pai(MjUICardType.WAN_1), Pai(MjUICardType.WAN_2), Pai(MjUICardType.WAN_5), Pai(MjUICardType.WAN_5) };
            // Asking for 3 removes the two WAN_5 matches and then one tile from the front (WAN_1),
            // leaving only WAN_2.
            MaJiangPaiListUtil.removeFromList(hand, Pai(MjUICardType.WAN_5), 3);
            Assert.Single(hand);
            Assert.Equal("wan-2", hand[0].getSpriteName());
        }
    }
}
