/*
 * Reads typed values out of a byte buffer through an offset passed by ref, and each read moves the
 * offset past the bytes it used, so successive calls walk through consecutive fields. A private
 * overload turns a format character into a byte count using PackFormatTypes' table, and
 * System.BitConverter then decodes the copied bytes, so multi-byte values use the machine's byte
 * order. The class also converts between byte arrays and spaced hex strings, and can dump bytes as
 * printable text with escapes.
 */
using System;

namespace Eldeto.Game.Utility.Convert
{
    public class BitConverterUtility
    {
        /// <summary>
        /// 从起始点按照长度从buff中获取复制
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static byte[] CopyNeedBytes(byte[] buff, ref int offset, int len)
        {
            // Copies len bytes from offset into a new array and then moves offset past them; e.g.
            // offset 4 and len 2 return buff[4] and buff[5] and leave offset at 6. A null buff or
            // a range past the end throws before offset changes.
            if (buff == null)
            {
                throw new System.NullReferenceException("parameter buff can not be null");
            }
            if (offset + len > buff.Length)
            {
                throw new System.ArgumentException("parameter buff length(=" + buff.Length + ") from offset(=" + offset + ") must bigger than len(=" + len + ")");
            }

            byte[] ret = new byte[len];
            // The single-byte branch gives the same result as the loop.
            if (len == 1)
            {
                ret[0] = buff[offset];
            }
            else
            {
                for (int i = 0; i < len; ++i)
                {
                    ret[i] = buff[offset + i];
                }
            }

            offset += len;
            return ret;
        }
        /// <summary>
        /// PackFormatTypes.Len throws ArgumentException for an unknown format character, so a bad
        /// code fails before any bytes are copied.
        /// </summary>
        private static byte[] CopyNeedBytes(byte[] buff, ref int offset, char format)
        {
            ushort len = PackFormatTypes.Len(format);
            return CopyNeedBytes(buff, ref offset, len);
        }

        /// <summary>
        /// Reads one byte with no length check; an offset outside the array throws
        /// IndexOutOfRangeException before the offset is advanced.
        /// </summary>
        public static byte ToByte(byte[] buff, ref int offset)
        {
            byte ret = buff[offset];
            ++offset;

            return ret;
        }

        /// <summary>
        /// The same byte is reinterpreted as signed, so 0xFF comes back as -1.
        /// </summary>
        public static sbyte ToSByte(byte[] buff, ref int offset)
        {
            return (sbyte)ToByte(buff, ref offset);
        }
        public static char ToChar(byte[] buff, ref int offset)
        {
            // 'c' has length 1, so only one byte is read and widened; byte 0x41 gives 'A', and
            // only codes 0-255 can come out.
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.c);
            return (char)target[0];
        }

        public static short ToShort(byte[] buff, ref int offset)
        {
            // On a little-endian machine, the bytes 01 00 decode to 1; on a big-endian machine
            // they decode to 256.
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.h);
            return System.BitConverter.ToInt16(target, 0);
        }

        public static ushort ToUShort(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.H);
            return System.BitConverter.ToUInt16(target, 0);
        }
        public static int ToInt(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.i);
            return System.BitConverter.ToInt32(target, 0);
        }

        public static uint ToUInt(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.I);
            return System.BitConverter.ToUInt32(target, 0);
        }

        public static float ToFloat(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.f);
            return System.BitConverter.ToSingle(target, 0);
        }

        public static double ToDouble(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.d);
            return System.BitConverter.ToDouble(target, 0);
        }

        public static long ToLong(byte[] buff, ref int offset)
        {
            // 'q' maps to 8 bytes, whereas 'l' maps to only 4 in this table, so a 64-bit read must
            // use 'q' or 'Q'.
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.q);
            return System.BitConverter.ToInt64(target, 0);
        }
        public static ulong ToULong(byte[] buff, ref int offset)
        {
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.Q);
            return System.BitConverter.ToUInt64(target, 0);
        }

        public static bool ToBool(byte[] buff, ref int offset)
        {
            // 'B' reads one byte, and BitConverter treats any nonzero byte as true.
            byte[] target = CopyNeedBytes(buff, ref offset, PackFormatTypes.B);
            return System.BitConverter.ToBoolean(target, 0);
        }

        /// <summary>
        /// Spaces are stripped first, so the spaced output of BytesToHexString can be read back.
        /// After stripping, an odd length throws, and any character outside 0-9, a-f and A-F throws
        /// from GetHexOneCharValue.
        /// </summary>
        public static byte[] HexStringToBytes(string hexStr)
        {
            // 处理一下空格
            hexStr = hexStr.Replace(" ", string.Empty);

            if (hexStr.Length % 2 != 0)
            {
                throw new System.Exception("hex string leng must be 2*n");
            }


            byte[] ret = new byte[hexStr.Length / 2];

            for (int i = 0, j = 0; i < hexStr.Length; i += 2, ++j)
            {
                // The first digit of each pair is the high nibble; e.g. "1A" gives 16 * 1 + 10 =
                // 26.
                ret[j] = (byte)(

                            16 * GetHexOneCharValue(hexStr[i])
                                    + GetHexOneCharValue(hexStr[i + 1])

                                );
            }

            return ret;

        }

        public static string BytesToHexString(byte[] buff, int offset, int len)
        {
            // A null or empty buffer, or an offset at or past the end, gives an empty string
            // rather than an error.
            if (buff == null || buff.Length == 0 || offset >= buff.Length)
            {
                return string.Empty;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string tmp = string.Empty;

            int length = offset + len;

            // A len that runs past the end is clipped to the buffer's end instead of throwing.
            length = length > buff.Length ? buff.Length : length;

            for (int i = offset; i < length; ++i)
            {
                tmp = System.Convert.ToString(buff[i], 16);
                // Single-digit values are padded, so each byte is two lowercase digits plus a
                // space; {0x0A, 0xFF} gives "0a ff " with a trailing space.
                if (tmp.Length == 1)
                {
                    sb.Append("0");
                }
                sb.Append(tmp);
                sb.Append(" ");
            }

            return sb.ToString();
        }

        public static string BytesToHexString(byte[] buff)
        {
            // Unlike the three-argument form, a null buff throws here, because buff.Length is read
            // before that form's null check.
            return BytesToHexString(buff, 0, buff.Length);
        }

        /// <summary>
        /// Maps one hex digit to its value in either letter case; e.g. 'c' and 'C' both give 12.
        /// </summary>
        private static byte GetHexOneCharValue(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return (byte)((byte)c - ((byte)'0'));
            }
            if (c >= 'a' && c <= 'f')
            {
                return (byte)(10 + (byte)c - ((byte)'a'));
            }
            if (c >= 'A' && c <= 'F')
            {
                return (byte)(10 + (byte)c - ((byte)'A'));
            }

            throw new System.ArgumentException("c(" + c + ") must be 0-9, a-f, A-F");
        }

        /// <summary>
        /// Printable ASCII from 33 to 126 is copied as is; every other byte becomes '#' plus two
        /// hex digits, so a space (32) shows as "#20". There are no range checks, so indexes
        /// outside data throw.
        /// </summary>
        public static string GetNoCharHexString(byte[] data, int startIndex, int length)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = startIndex, to = startIndex + length; i < to; ++i)
            {
                if (data[i] >= 33 && data[i] <= 126)
                {
                    sb.Append((char)data[i]);
                }
                else
                {
                    sb.Append("#");
                    string hex = System.Convert.ToString(data[i], 16);
                    if (hex.Length < 2)
                    {
                        sb.Append("0");
                    }
                    sb.Append(hex);
                }
            }

            return sb.ToString();
        }

    }

    /// <summary>
    /// Maps one-character format codes to fixed byte lengths, which the private CopyNeedBytes
    /// overload uses to size each read.
    /// </summary>
    public class PackFormatTypes
    {
        public const char c = 'c';//sizeof(char)	1	1 (!)
        private const ushort L_c = 1;//-----------------
        public const char b = 'b';//sizeof(signed char)	signed char	1	1 (!)
        private const ushort L_b = 1;// byte 和 sbyte 用一个
        public const char B = 'B';//sizeof(unsigned char)	unsigned char	1	1 (!)
        private const ushort L_B = 1;//-----------------

        public const char s = 's'; // C# 没有这个类型
        private const ushort L_s = 1;//-----------------

        public const char h = 'h';//sizeof(short)	short	2	2 (!)
        private const ushort L_h = 2;//-----------------
        public const char H = 'H';
        private const ushort L_H = 2;//-----------------

        public const char i = 'i';//sizeof(int)	ptrdiff_t	4	4 (!)
        private const ushort L_i = 4;//-----------------
        public const char I = 'I';//sizeof(unsigned int)	size_t	4	4 (!)
        private const ushort L_I = 4;//-----------------

        public const char l = 'l';//sizeof(long)	long	4	4/8
        private const ushort L_l = 4;//-----------------
        public const char L = 'L';//sizeof(unsigned long)	unsigned long	4	4/8
        private const ushort L_L = 4;//-----------------

        public const char q = 'q';//sizeof(__int64)	__int64	8 (!) 这是标准的
        private const ushort L_q = 8;//-----------------
        public const char Q = 'Q';//size__int64 	__int64	8 (!) 这是标准的
        private const ushort L_Q = 8;//-----------------

        public const char f = 'f';//sizeof(float)	float	4	4 (!)
        private const ushort L_f = 4;//-----------------
        public const char d = 'd';//sizeof(double)	double	8	8 (!)
        private const ushort L_d = 8;//-----------------

        // 记录描述符对应的长度
        private static System.Collections.Generic.Dictionary<char, ushort> FL_MAP =
        new System.Collections.Generic.Dictionary<char, ushort>(Eldeto.Game.MaJiang.Base.DictionaryCharKeyComparer.Instance);

        /// <summary>
        /// Everything here is const or static, and this constructor prevents instances.
        /// </summary>
        private PackFormatTypes()
        { }

        /// <summary>
        /// The static constructor runs before Len is first used, so every lookup sees the filled
        /// table.
        /// </summary>
        static PackFormatTypes()
        {
            FL_MAP['c'] = PackFormatTypes.L_c;
            FL_MAP['b'] = PackFormatTypes.L_b;
            FL_MAP['B'] = PackFormatTypes.L_B;
            FL_MAP['s'] = PackFormatTypes.L_s;
            FL_MAP['h'] = PackFormatTypes.L_h;
            FL_MAP['H'] = PackFormatTypes.L_H;
            FL_MAP['i'] = PackFormatTypes.L_i;
            FL_MAP['I'] = PackFormatTypes.L_I;
            FL_MAP['l'] = PackFormatTypes.L_l;
            FL_MAP['L'] = PackFormatTypes.L_L;
            FL_MAP['q'] = PackFormatTypes.L_q;
            FL_MAP['Q'] = PackFormatTypes.L_Q;
            FL_MAP['f'] = PackFormatTypes.L_f;
            FL_MAP['d'] = PackFormatTypes.L_d;
        }

        /// <summary>
        /// For example, Len('d') returns 8; a character not in the table throws ArgumentException
        /// instead of returning a default.
        /// </summary>
        public static ushort Len(char format)
        {
            if (!(FL_MAP.ContainsKey(format)))
            {
                throw new System.ArgumentException("no this pack format: " + format);
            }

            return FL_MAP[format];
        }


    }
}
