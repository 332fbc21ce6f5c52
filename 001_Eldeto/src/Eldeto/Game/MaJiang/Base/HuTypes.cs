/*
 * Bit flags for winning-hand patterns, combined with |. FENROREX_LIST (0x15F) is the union of
 * BASE, QING, DDH, QG, ZM, QUEMENG and QINGDDH.
 */
using System;

namespace Eldeto.Game.MaJiang.Base
{
    [FlagsAttribute]
    public enum HuTypes : uint
    {  //牌型
        NULL = 0x00000000,
        BASE = 0x00000001,
        QING = 0x00000002,
        DDH = 0x00000004,
        QG = 0x00000008,
        ZM = 0x000010,
        DP = 0x00000020,
        QUEMENG = 0x00000040,
        GK = 0x00000080,
        QINGDDH = 0x00000100,
        MENQ = 0x00000200,
        FENROREX_LIST = 0x0000015F
    }
}
