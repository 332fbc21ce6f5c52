/*
 * Shared mahjong constants: tile suits and face values, a string and byte serialization contract,
 * table limits, grab-action bit flags, tile-exchange directions and tile render modes. Face values
 * fall into separate numeric bands: 1–9 for numbered tiles, 11–14 for winds, 21–23 for dragons,
 * 31–38 for flowers and 53 for the tile back.
 */
using System;

namespace Eldeto.Game.MaJiang.Base
{
    public enum MaJiangPaiTypes : byte
    {
        Null = 0,
        Wan = 1,
        Tiao = 2,
        Tong = 3,
        Feng = 4,                //风:9*5+1=44
        Zhong = 5,               //中:9*5+2=45
        Fa = 6,                  //发:9*5+3=46
        Bai = 7,                 //白:9*5+4=47
        Hua = 8,                 //花:一共8个，并且1-4和5-8为同一种牌
        Back = 9,
    }

    public enum MaJiangPaiValues : byte
    {
        Null = 0,
        V1, V2, V3, V4, V5, V6, V7, V8, V9,
        /// <summary>
        /// E starts at 11, so S, W and N take 12–14. The same pattern gives Fa 22, Bai 23, and Xia
        /// through Ju 32–38.
        /// </summary>
        E = 11, S, W, N,
        Zhong = 21, Fa, Bai,
        Chun = 31, Xia, Qiu, Dong, Mei, Lan, Zhu, Ju,
        BACK = 53
    }

    public interface IPickleDumpLoad
    {
        string Dumps();
        void Loads(string msgStr, byte[] msgBuff);
    }

    [FlagsAttribute]
    public enum MjBaseDef
    {
        /// <summary>
        /// MjBaseDef holds plain size limits and bit flags in one enum. MJ_MAX_CARD has the same
        /// value as MaJiangPaiValues.BACK (53), and MJ_MAX_CACU has the same value as Ju (38).
        /// </summary>
        MJ_ANY_CARD = -100,
        MJ_MAX_CACU = 38,
        MJ_MAX_CARD = 53,
        MJ_MAX_GRAB = 36,
        MJ_MAX_USER = 4,
        MJ_MAX_USERCARDS = 14,

        /// <summary>
        /// Each grab type is a single bit, so several can be OR-ed into one value and tested with
        /// &amp;.
        /// </summary>
        MJ_GRABTYPE_NULL = 0,
        MJ_GRABTYPE_HU = 0x000001,
        MJ_GRABTYPE_PENG = 0x000002,
        MJ_GRABTYPE_GANG_ZG = 0x000004,
        MJ_GRABTYPE_GANG_MX = 0x000008,
        MJ_GRABTYPE_GANG_AN = 0x000010,
        MJ_GRABTYPE_LCHI = 0x000020,
        MJ_GRABTYPE_MCHI = 0x000040,
        MJ_GRABTYPE_RCHI = 0x000080,

        MJ_GRABTYPE_BUHA = 0x000100,
        MJ_GRABTYPE_PLAYCARD = 0x000200,
        MJ_GRABTYPE_CANCEL = 0x000400,
        MJ_GRABTYPE_TING = 0x000800,
        MJ_GRABTYPE_GETCARD = 0x001000, /*抢补花指令*/
        /*0x1c,杠*/
        MJ_GRABTYPE_CHI = (MJ_GRABTYPE_LCHI | MJ_GRABTYPE_MCHI | MJ_GRABTYPE_RCHI),
        /// <summary>
        /// GANG combines the three kong bits (0x4|0x8|0x10 = 0x1C), CHI combines the three chi bits
        /// (0x20|0x40|0x80 = 0xE0), and MJ_GRABTYPE is an alias for GANG.
        /// </summary>
        MJ_GRABTYPE_GANG = (MJ_GRABTYPE_GANG_ZG | MJ_GRABTYPE_GANG_MX | MJ_GRABTYPE_GANG_AN),
        MJ_GRABTYPE = MJ_GRABTYPE_GANG,
    }

    //换牌类型
    public enum Change3Types : byte
    {
        None = 0,
        ClockWise = 1,     //顺时针
        Against = 2,     //对家
        AntiClockWise = 3,     //逆时针
    }

    //牌面渲染类型
    public enum DrawMJPai_Type : byte
    {
        drawAll,
        drawHand,
        drawDesk
    }
}
