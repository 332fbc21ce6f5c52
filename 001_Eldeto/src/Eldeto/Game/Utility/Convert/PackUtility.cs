/*
 * Binary serialization helpers over caller-owned byte arrays. PackUtility writes and reads
 * fixed-size numbers chosen by format chars, code-page-936 strings with a one- or two-byte length
 * prefix, and count-prefixed arrays. Every call advances a ref offset, so successive calls chain
 * through one buffer, and reads must follow the same format sequence as the writes. PickleUtility
 * builds opcode fragments as strings and reads integers, bools and strings back from raw bytes. It
 * also locates named members and list separators by searching byte patterns.
 */
using System;
using System.Text;

namespace Eldeto.Game.Utility.Convert
{
    public class PackUtility
    {
        /// <summary>
        /// Shared by every string pack and unpack here and by PickleUtility, so both ends must
        /// agree on this code page.
        /// </summary>
        public static Encoding STR_ENCODING = Encoding.GetEncoding(936);

        public const ushort PACK_PRE_SIZE_BYTE_NUM = 4;
        private PackUtility() { }
        
        public static void PackInto<T>(char format, T data, byte[] buff, ref int offset)
        {
            byte[] dataBytes;
            object obj = data;
            // The width comes from PackFormatTypes.Len, and the bounds check runs before any byte
            // is written, so a rejected pack leaves buff and offset unchanged.
            ushort packTypeLen = PackFormatTypes.Len(format);
            if ((offset + packTypeLen) > buff.Length)
            {
                throw new IndexOutOfRangeException("data out buff range");
            }

            // Any one-byte format unboxes the value straight to byte, so T must be byte here; a
            // boxed sbyte or char would throw InvalidCastException.
            if (packTypeLen == 1)
            {
                dataBytes = new byte[1];
                dataBytes[0] = (byte)obj;
            }
            else
            {
                switch (format)
                {
                    case 'h':
                        // Each case unboxes to its exact type, so T must match the format ('H'
                        // needs ushort, 'q' needs long); BitConverter uses machine byte order,
                        // little-endian on common platforms.
                        dataBytes = BitConverter.GetBytes((short)obj);
                        break;
                    case 'H':
                        dataBytes = BitConverter.GetBytes((ushort)obj);
                        break;
                    case 'i':
                    case 'l':
                        dataBytes = BitConverter.GetBytes((int)obj);
                        break;
                    case 'I':
                    case 'L':
                        dataBytes = BitConverter.GetBytes((uint)obj);
                        break;
                    case 'q':
                        dataBytes = BitConverter.GetBytes((long)obj);
                        break;
                    case 'Q':
                        dataBytes = BitConverter.GetBytes((ulong)obj);
                        break;
                    case 'f':
                        dataBytes = BitConverter.GetBytes((float)obj);
                        break;
                    case 'd':
                        dataBytes = BitConverter.GetBytes((double)obj);
                        break;
                    default:
                        throw new ArgumentException("data format not allowed-format=" + format);
                }

                
            }
            // After the copy, offset has moved by the format width: packing 'i' at offset 10
            // leaves offset at 14.
            for (int i = 0; i < dataBytes.Length; i++)
            {
                buff[offset] = dataBytes[i];
                offset++;
            }

        }   
        /// <summary>
        /// Each BitConverterUtility call advances offset. The boxed result is unboxed to T, so T
        /// must be the exact type the case produces: 'c' and 'B' need byte, 's' char, 'H' ushort.
        /// </summary>
        public static T UnPackFrom<T>(char format, byte[] buff, ref int offset)
        {   
            object val = null;
            switch (format)
            {
                case 'c':
                    val = BitConverterUtility.ToByte(buff, ref offset);
                    break;
                case 'b':
                    val = BitConverterUtility.ToSByte(buff, ref offset);
                    break;
                case 'B':
                    val = BitConverterUtility.ToByte(buff, ref offset);
                    break;
                case 's':
                    val = BitConverterUtility.ToChar(buff, ref offset);
                    break;
                case 'h':
                    val = BitConverterUtility.ToShort(buff, ref offset);
                    break;
                case 'H':
                    val = BitConverterUtility.ToUShort(buff, ref offset);
                    break;
                case 'i':
                case 'l':
                    val = BitConverterUtility.ToInt(buff, ref offset);
                    break;
                case 'I':
                case 'L':
                    val = BitConverterUtility.ToUInt(buff, ref offset);
                    break;
                case 'q':
                    val = BitConverterUtility.ToLong(buff, ref offset);
                    break;
                case 'Q':
                    val = BitConverterUtility.ToULong(buff, ref offset);
                    break;
                case 'f':
                    val = BitConverterUtility.ToFloat(buff, ref offset);
                    break;
                case 'd':
                    val = BitConverterUtility.ToDouble(buff, ref offset);
                    break;
                default:
                    throw new ArgumentException("data format not allowed-format=" + format);
            }

            return (T)val;
        }

        /// <summary>
        /// The default prefix is one byte, giving at most 255 encoded bytes.
        /// </summary>
        public static void PackString(string data, byte[] buff, ref int offset)
        {
            PackString('B', data, buff, ref offset);
        }

        /// <summary>
        /// Writes a length prefix and then the encoded bytes. A one-byte prefix holds at most 255,
        /// so a longer encoding throws before anything is written.
        /// </summary>
        public static void PackString(char sizeFormat, string data,byte[] buff,ref int offset)
        {
             
            // The prefix counts encoded bytes, not chars; a Chinese character takes two bytes in
            // code page 936.
            byte[] strBytes = GetBytes(data);
            if (PackFormatTypes.Len(sizeFormat) == 1)
            {
                if (strBytes.Length > byte.MaxValue)
                {
                    throw new ArgumentException("string too long for a one-byte length prefix");
                }
                buff[offset] = ((byte)strBytes.Length);
                offset++;
            }
            else if (sizeFormat == 'H')
            {
                PackUtility.PackInto<ushort>('H', (ushort)strBytes.Length,buff,ref offset);
            }
            else
            {
                throw new ArgumentException("not implement this format");
            }
            PackOnlyBytes(strBytes, 0, buff, ref offset);
        }
        public static String UnPackString(byte[] buff, ref int offset)
        {
            return UnPackString('B', buff, ref offset);
        }
        public static string UnPackString(char sizeFormat, byte[] buff,ref int offset)
        {
            uint unBuffLen = 0;
            if (PackFormatTypes.Len(sizeFormat) == 1)
            {
                // Reads the one-byte length and steps past it before the data.
                unBuffLen = buff[offset];
                offset++;
            }
            else if (sizeFormat == 'H')
            {
                unBuffLen = PackUtility.UnPackFrom<ushort>('H', buff, ref offset);
            }
            else
            {
                throw new ArgumentException("not implement this format");
            }

            // A declared length larger than the bytes left throws before anything is copied.
            if (unBuffLen > buff.Length - offset)
            {
                throw new IndexOutOfRangeException("data out buff range");
            }

            byte[] strBytes = new byte[unBuffLen];
            for (int i = 0; i < unBuffLen; i++)
            {
                strBytes[i] = buff[offset];
                offset++;
            }

            // A zero length yields an empty string.
            return GetString(strBytes, 0);
        }
         
        /// <summary>
        /// Copies source from fromIndex to its end without checking buff's room; running past buff
        /// throws from the array access after the bytes that fit are written and offset has
        /// advanced.
        /// </summary>
        public static void PackOnlyBytes(byte[] source, int fromIndex, byte[] buff, ref int offset)
        {
            for (int i = fromIndex; i < source.Length; i++)
            {
                 buff[offset] = source[i];
                offset++;
            }
        }

         public static void PackList<T>(char format,T[] list,byte[] buff,ref int offset)
         {
             int listCount = 0;
             if (list != null)
             {
                 listCount = list.Length;
             }
             // A null array is written as count 0, the same as an empty one.
             buff[offset] = (byte)listCount;
             offset += 1;
             for (int i = 0; i < listCount; i++)
             {
                 PackInto<T>(format, list[i], buff, ref offset);
             }
         }
         public static T[] UnPackList<T>(char format, byte[] buff,ref int offset)
         {
             int listCount = buff[offset];
             offset += 1;
             // Count 0 returns null, not an empty array, so a packed empty or null array reads
             // back as null.
             if (listCount == 0)
             {
                 return null;
             }
             T[] outList = new T[listCount];
             for (int i = 0; i < listCount; i++)
             {
                 outList[i] = PackUtility.UnPackFrom<T>(format, buff, ref offset);
             }
             return outList;
         }
        public static string GetString(byte[] buff, int offset)
        {
            // Decodes everything from offset to the end of buff.
            return STR_ENCODING.GetString(buff, offset, buff.Length-offset);
        }

        public static byte[] GetBytes(string str)
        {
            return STR_ENCODING.GetBytes(str);
        }


    }

    /// <summary>
    /// Builds and reads fragments of Python pickle protocol 2 data, one char per byte: text
    /// through code page 936, and the binary bytes of lengths and integers as the char of that
    /// value (LATIN1), so that bytes 0x80 and above are not merged or replaced.
    /// </summary>
    public class PickleUtility
    {
        /** protocol 2 */
        public const int PROTOCOL = 2;

        /// <summary>
        /// Used only for the four raw bytes of BinInt values and BinString lengths.
        /// </summary>
        private static readonly Encoding LATIN1 = Encoding.GetEncoding(28591);

        public static class HEX_STR
        {
            /// <summary>
            /// Bytes below 0x80 decode in code page 936 to the char of the same value, so each
            /// field is a one-char string of that control code.
            /// </summary>
            public static string _0x01 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x01 });
            public static string _0x02 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x02 });
            public static string _0x03 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x03 });
            public static string _0x04 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x04 });
            public static string _0x05 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x05 });
            public static string _0x06 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x06 });
            public static string _0x07 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x07 });
            public static string _0x08 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x08 });
            public static string _0x09 = PackUtility.STR_ENCODING.GetString(new byte[] { 0x09 });
            public static string _0x0c = PackUtility.STR_ENCODING.GetString(new byte[] { 0x0c });
            public static string _0x0e = PackUtility.STR_ENCODING.GetString(new byte[] { 0x0e });
        }

        public static class Opcode
        {
            /// <summary>
            /// Each opcode is one char; readers compare its first char, cast to byte, with buffer
            /// bytes.
            /// </summary>
            public const string Append = "a";
            public const string Appends = "e";
            public const string BinFloat = "G";
            public const string BinGet = "h";
            public const string Inst = "i";
            public const string Int = "I";
            public const string BinInt = "J";
            public const string BinInt1 = "K";
            public const string BinInt2 = "M";
            public const string BinPersid = "Q";
            public const string BinPut = "q";
            public const string BinString = "T";
            public const string ShortBinstring = "U";
            
        }

        public PickleUtility() { }

        public static string PkInt(int val)
        {
            if (val >= 0)
            {
                if (val <= 0xff)
                {
                    // Values 0 to 255 take two chars: 5 gives "K" plus char 5.
                    return Opcode.BinInt1 + ((char)val).ToString();
                    
                }
                else if (val <= 0xffff)
                {
                    // Low byte first: 300 (0x012C) gives "M", char 0x2C, char 0x01.
                    return Opcode.BinInt2 + ((char)(val & 0xff)).ToString() + ((char)(val >> 8)).ToString();
                } 
            }

            int highBits = val >> 31;
            if (highBits == 0 || highBits == -1)
            {
                // Negative values and values above 0xffff take the four-byte form, for example -1
                // gives "J" followed by four 0xFF chars.
                byte[] valBytes = new byte[(int)PackFormatTypes.Len('i')];
                int offset = 0;
                PackUtility.PackInto<int>('i', val, valBytes, ref offset);
                return Opcode.BinInt + LATIN1.GetString(valBytes);
            }
            throw new System.ArgumentException("unrecognized integer format");
        }
        
        public static int UnPkInt(byte[] buff,ref int offset)
        {
            int val = 0;
            // Dispatches on the opcode byte at offset and leaves offset just past the value.
            if (buff[offset] == (byte)Opcode.BinInt1[0])
            {
                offset++;
                val = buff[offset];
                offset++;
            }
            else if (buff[offset] == (byte)Opcode.BinInt2[0])
            {
                offset++;
                // Rebuilds the little-endian pair, so bytes 0x2C and 0x01 give 300.
                val = buff[offset+1]<<8;
                val += buff[offset];
                offset+=2;
            }else if (buff[offset] == (byte)Opcode.BinInt[0])
            {
                offset++;
                // BitConverterUtility advances offset past the four-byte int.
                val = BitConverterUtility.ToInt(buff, ref offset);
            }
            else
            {
                throw new System.ArgumentException("unpack error, unrecognized integer format");
            }
            return val;
        }

        public static string PkBool(bool val)
        {
            if (val)
            {
                // A bool is "I" plus a single char 1 or 0.
                return Opcode.Int + PackUtility.STR_ENCODING.GetString(new byte[]{0x01});
            }else
            {
                return Opcode.Int + PackUtility.STR_ENCODING.GetString(new byte[] { 0x00 });
            }
            
        }

        public static bool UnPkBool(byte[] buff, ref int offset)
        {
            if (buff[offset] != (byte)Opcode.Int[0])
            {
                throw new System.ArgumentException("unpack bool error, offset position is error");
            }
            offset++;
            // Any non-zero byte reads as true; offset is left on the value byte, not past it.
            if (buff[offset] > 0)
            {
                return true;
            }else
            {
                return false;
            }
        }

        public static string PkString(string val)
        {
            // The prefix counts chars of val, and it matches the byte count UnPkString reads only
            // when each char later becomes one byte.
            int len = val.Length;
            if (len < 0x100)
            {
                // Under 256 chars: "abc" gives "U", char 3, "abc".
                return Opcode.ShortBinstring + ((char)len).ToString() + val;
            }else
            {
                byte[] lenBytes = new byte[(int)PackFormatTypes.Len('i')];
                int offset = 0;
                PackUtility.PackInto<int>('i', len, lenBytes, ref offset);
                // Longer strings use "T" and a four-byte length written through LATIN1.
                return Opcode.BinString + LATIN1.GetString(lenBytes) + val;
            }
        }


        public static string UnPkString(byte[] buff, ref int offset)
        {
            byte opcode = buff[offset];
            if (opcode == Opcode.ShortBinstring[0])
            {
                offset++;
                // The short form reuses the one-byte length reader of PackUtility.
                return PackUtility.UnPackString('B', buff, ref offset);
                
            }else if (opcode == Opcode.BinString[0])
            {
                offset++;
                int strLen = PackUtility.UnPackFrom<int>('i', buff, ref offset);
                // Negative lengths and lengths past the remaining bytes throw before copying.
                if (strLen < 0 || strLen > buff.Length - offset)
                {
                    throw new IndexOutOfRangeException("data out buff range");
                }
                byte[] strBuff = BitConverterUtility.CopyNeedBytes(buff,ref offset, strLen);
                return PackUtility.STR_ENCODING.GetString(strBuff);
            }else
            {
                throw new System.ArgumentException("unpack string error, pk type prefix error");
            }
        }
       
        public static int GetMemberPosIndex(string allStr, string memberName)
        {
            // The key is the member name as a short string followed by BinPut, as the name appears
            // before its value.
            string findKeyStr = Opcode.ShortBinstring + ((char)memberName.Length).ToString() + memberName + Opcode.BinPut;
            int pos = allStr.IndexOf(findKeyStr);
            // A match at index 0 is treated the same as no match.
            if (pos <= 0)
            {
                throw new Exception("not find member postion in str");
            }
            // Skips the key and the one byte after BinPut; for "id" the key is 5 chars, so pos is
            // the match index plus 6.
            pos += findKeyStr.Length + 1;
            return pos;
        }
        public static int GetMemberPosIndex(byte[] buff,string memberName,int start,int end)
        {
            // Returns -1 when the range cannot hold the name.
            if (start > end || start + memberName.Length > end)
            {
                return -1;
            }
            byte[] keyBuff = new byte[2 + memberName.Length + 1];
            keyBuff[0] = (byte)Opcode.ShortBinstring[0];
            keyBuff[1] = (byte)memberName.Length;
            int j = 0;
            for (; j < memberName.Length; j++)
            {
                // Each name char is cast to one byte, so names must be single-byte characters.
                keyBuff[2 + j] = (byte)memberName[j];
            }
            keyBuff[2 + j] = (byte)Opcode.BinPut[0];

            int pos = FindBytesIndex(buff, start, end, keyBuff);
            if (pos >= 0)
            {
                // A miss stays -1; a hit moves past the key and one more byte, as in the string
                // overload.
                pos += keyBuff.Length + 1;
            }
            return pos;
        }
        /// <summary>
        /// Returns the first index in [start, end) where find begins, or -1. For longer patterns,
        /// bytes may be read past end up to find.Length - 1, but not past the end of source.
        /// </summary>
        public static int FindBytesIndex(byte[] source, int start, int end, byte[] find)
        {
            int findPos = 0;
            if (find.Length == 1)
            {
                // The single-byte path searches from start to the array's end and only then checks
                // end, so a match at or after end is dropped there.
                findPos = System.Array.IndexOf<byte>(source, find[0], start);
                return findPos >= end ? -1 : findPos;
            }
            int i = 0;
            for (findPos = start; findPos < end; findPos++)
            {
                if (source[findPos] == find[0])
                {
                    i = 1;
                    for (; i < find.Length; i++ )
                    {
                        // Stops at source's end, so a partial match running off the array fails
                        // rather than throwing.
                        if (findPos + i >= source.Length || source[findPos + i] != find[i])
                        {
                            break;
                        }
                    }
                    if (i >= find.Length)
                    {
                        return findPos;
                    }

                }
            }
            return -1;
            
        }

        public static int ParseIntMember(string allStr, byte[] strBuff, string memberName)
        {
            // Searches the whole buffer; a missing member gives -1, and UnPkInt then throws on
            // buff[-1].
            int pos = GetMemberPosIndex(strBuff,memberName,0,strBuff.Length);
            return UnPkInt(strBuff, ref pos);
        }

        public static bool ParseBoolMember(string allStr, byte[] strBuff, string memberName)
        {
            int pos = GetMemberPosIndex(strBuff, memberName,0,strBuff.Length );
            return UnPkBool(strBuff, ref pos);
        }

        public static string ParseStringMember(string allStr, byte[] strBuff, string memberName)
        {
            // Finds the position in allStr but reads strBuff, so allStr's chars must line up
            // one-to-one with strBuff's bytes.
            int pos = GetMemberPosIndex(allStr, memberName);
            return UnPkString(strBuff,ref pos);
        }
        
        public static int GetListSeperatorPos(byte[] data,int start,int end)
        {
            int i = start;
            // An end of zero or less means the array's end; otherwise end is clamped to the
            // length.
            if (end <= 0)
            {
                end = data.Length;
            }
            else
            {
                end = end < data.Length ? end : data.Length;
            }
            for (; i < end; i++)
            {
                // Matches ']', BinPut, its one-byte argument, then '(', and returns the index past
                // '(': a ']' at 10 returns 14. Returns 0, not -1, on no match.
                if (data[i] == ']' && data[i + 1] == Opcode.BinPut[0] && data[i + 3] == '(')
                {
                    return i + 4;
                }
            }
            return 0;
        }
        public static int GetListSeperatorNum(byte[] data, int start, int end)
        {
            if (end <= 0)
            {
                end = data.Length;
            }
            else
            {
                end = end < data.Length ? end : data.Length;
            }
            // Counting stops at the first "ub" byte pair if there is one, else at end.
            int listEndPos = PickleUtility.FindBytesIndex(data, start, end, PackUtility.STR_ENCODING.GetBytes("ub"));
            if (listEndPos >= 0)
            {
                end = listEndPos;
            }
            int findCount = 0;
            for (int i = start; i < end; )
            {
                i = GetListSeperatorPos(data, i, end);
                if (i > 0)
                {
                    findCount++;
                    // i already points past the separator; adding 4 starts the next search eight
                    // bytes after the ']' just found.
                    i += 4;
                }else
                {
                    break;
                }
            }
            return findCount;
        }
        
    }
}
