/*
 * Unpacks up to cnt marshaled T structs from raw memory into a list, each sized by T's marshaled
 * size or, when isVarLen is set, by the item's own first byte.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Eldeto.Common {
	public class StructItemHelper<T> {
		public unsafe static int GetSizeFromHeadByte (byte* p) { return *p; }
		public unsafe static List<T> GetItems (byte* p, int cnt, int maxLen, bool isVarLen = false) {
			int offset = 0;
			int itemSize = Marshal.SizeOf (typeof (T));
			List<T> ls = new List<T> ();
			for (int i = 0; i < cnt && offset < maxLen; i++) {
				if (isVarLen)
					itemSize = GetSizeFromHeadByte (p + offset);
				// A zero length, or an item running past maxLen, stops the read and keeps the
				// items already read.
				if (itemSize <= 0 || itemSize > maxLen - offset)
					break;
				ls.Add ((T)Utils.BytesToStruct (Utils.CopyBytes (p + offset, itemSize), typeof (T)));
				offset += itemSize;
			}
			return ls;
		}
	}
}
