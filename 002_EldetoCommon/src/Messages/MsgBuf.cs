using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
    /// <summary>
    /// Fixed buffers of the message structs: GB18030 strings (zero-padded, cut at the first NUL)
    /// and lists of fixed-size records, the writing side of StructItemHelper.
    /// </summary>
    public static class MsgBuf
    {
        public unsafe static string GetString(byte* p, int len)
        {
            return Utils.GBKBytesToUtf8String(p, len);
        }

        public unsafe static void SetString(byte* p, int len, string text)
        {
            for (int i = 0; i < len; i++)
            {
                p[i] = 0;
            }
            if (!string.IsNullOrEmpty(text))
            {
                Utils.Utf8StringToGBKBytes(text, p, len);
            }
        }

        /// <summary>
        /// Writes as many of the items as fit in maxLen bytes, one after the other, and returns
        /// how many were written (the count to put in the message).
        /// </summary>
        public unsafe static int PutItems<T>(byte* p, int maxLen, IList<T> items) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            int n = 0;
            for (; items != null && n < items.Count && (n + 1) * size <= maxLen; n++)
            {
                Utils.CopyBytes(Utils.StructToBytes(items[n]), p + n * size);
            }
            return n;
        }
    }
}
