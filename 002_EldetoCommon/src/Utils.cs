/*
 * Static helpers that copy bytes between managed arrays and raw pointers, convert strings between
 * UTF-8 and the 54936 code page, and marshal structs to and from byte arrays. The struct helpers
 * work through a temporary unmanaged block that a finally block frees. Every string reader cuts
 * its text at the first NUL through RemoveCharsUnused, so zero padding after the text is dropped.
 */
using UnityEngine;

using System;

using System.Collections.Generic;
namespace Eldeto.Common {
	public class Utils {
		/// <summary>
		/// A len of 0 copies the whole array. Any other len is clamped to the array length, so src
		/// is never over-read. dst must have room for the count copied.
		/// </summary>
		public unsafe static void CopyBytes (byte[] src, byte* dst, int len = 0) {
			if (len == 0) {
				len = src.Length;
			} else {
				len = src.Length < len ? src.Length : len;
			}

			for (int i = 0; i < len; i++) {
				dst[i] = src[i];
			}
		}
		/// <summary>
		/// Copies in 8-byte words and then byte by byte. For len 13, one ulong covers bytes 0-7 and
		/// the tail loop copies bytes 8-12. A non-positive len is logged and nothing is copied.
		/// </summary>
		public unsafe static void CopyBytes (byte* src, byte* dst, int len) {
			if (len <= 0) {
				Debug.Log (string.Format ("ERROR: len({0}) <= 0!", len));
				return;
			}
			int count8Bytes = len >> 3;
			CopyULongs ((ulong*)src, (ulong*)dst, count8Bytes);
			int i8Tail = count8Bytes * 8;
			count8Bytes = len & 0x7;
			for (int i = 0; i < count8Bytes; i++) {
				dst[i + i8Tail] = src[i + i8Tail];
			}
		}
		public unsafe static void CopyULongs (ulong* src, ulong* dst, int len) {
			for (int i = 0; i < len; i++) {
				dst[i] = src[i];
			}
		}
		/// <summary>
		/// Copies exactly dst.Length bytes, so the size of the caller's array sets how much is read
		/// from src.
		/// </summary>
		public unsafe static void CopyBytes (byte* src, byte[] dst) {
			for (int i = 0; i < dst.Length; i++) {
				dst[i] = src[i];
			}
		}
		public unsafe static byte[] CopyBytes (byte* src, int len) {
			byte[] dst = new byte[len];
			CopyBytes (src, dst);
			return dst;
		}
		public unsafe static void CopyBytes (sbyte[] src, sbyte* dst) {
			for (int i = 0; i < src.Length; i++) {
				dst[i] = src[i];
			}
		}
		public unsafe static void CopyInts (int* src, int[] dst) {
			for (int i = 0; i < dst.Length; i++) {
				dst[i] = src[i];
			}
		}
		public unsafe static int[] CopyInts (int* src, int len) {
			int[] dst = new int[len];
			CopyInts (src, dst);
			return dst;
		}
		/// <summary>
		/// With lenMax 0 the result is exactly the encoded length; otherwise it is lenMax bytes.
		/// For 5 encoded bytes, lenMax 8 leaves 3 trailing zero bytes and lenMax 3 keeps only the
		/// first 3.
		/// </summary>
		public static byte[] Utf8StringToGBKBytes (string text, int lenMax = 0) {
			text = RemoveCharsUnused (text);

			byte[] newBytes = System.Text.Encoding.Convert (System.Text.Encoding.GetEncoding ("utf-8"), System.Text.Encoding.GetEncoding (54936), System.Text.Encoding.UTF8.GetBytes (text));
			byte[] result = new byte[lenMax == 0 ? newBytes.Length : lenMax];
			int cnt = newBytes.Length < result.Length ? newBytes.Length : result.Length;
			Array.Copy (newBytes, result, cnt);
			return result;
		}
		/// <summary>
		/// Fills the caller's array in place, truncated to its length, and returns that same array.
		/// Bytes past the encoded length keep their old values.
		/// </summary>
		public static byte[] Utf8StringToGBKBytes (string text, byte[] result) {
			text = RemoveCharsUnused (text);

			byte[] newBytes = System.Text.Encoding.Convert (System.Text.Encoding.GetEncoding ("utf-8"), System.Text.Encoding.GetEncoding (54936), System.Text.Encoding.UTF8.GetBytes (text));
			int cnt = newBytes.Length < result.Length ? newBytes.Length : result.Length;
			Debug.Log (">>>>>>>>>>>>>>[{0}] {1}, [{2}]", result.Length, text, newBytes.Length);
			Array.Copy (newBytes, result, cnt);
			Debug.Log (result, 0, 0);
			return result;
		}
		/// <summary>
		/// Writes at most len encoded bytes to result, but returns the full, untruncated encoding.
		/// </summary>
		public unsafe static byte[] Utf8StringToGBKBytes (string text, byte* result, int len) {
			text = RemoveCharsUnused (text);

			byte[] newBytes = System.Text.Encoding.Convert (System.Text.Encoding.GetEncoding ("utf-8"), System.Text.Encoding.GetEncoding (54936), System.Text.Encoding.UTF8.GetBytes (text));
			len = newBytes.Length < len ? newBytes.Length : len;
			Debug.Log (">>>>>>>>>>>>>>[{0}] {1}, [{2}]", len, text, newBytes.Length);
			CopyBytes (newBytes, result, len);
			return newBytes;
		}
		public static byte[] Utf8StringToUtf8Bytes (string text) {
			return System.Text.Encoding.UTF8.GetBytes (text);
		}
		/// <summary>
		/// A len of 0 writes the whole encoding to dst; the returned array is always the full
		/// encoding.
		/// </summary>
		public unsafe static byte[] Utf8StringToUtf8Bytes (string text, byte* dst, int len) {
			byte[] newBytes = System.Text.Encoding.UTF8.GetBytes (text);
			CopyBytes (newBytes, dst, len);
			return newBytes;
		}
		public static string Utf8BytesToUtf8String (byte[] data) {
			string text = System.Text.Encoding.UTF8.GetString (data);
			return RemoveCharsUnused (text);
		}
		/// <summary>
		/// Reads exactly len bytes from p before decoding.
		/// </summary>
		public unsafe static string Utf8BytesToUtf8String (byte* p, int len) {
			byte[] data = new byte[len];
			int i;
			for (i = 0; i < len; i++) {
				data[i] = p[i];
			}
			string text = System.Text.Encoding.UTF8.GetString (data);
			return RemoveCharsUnused (text);
		}
		/// <summary>
		/// A null array or any decoding exception yields an empty string. utf8 selects plain UTF-8
		/// decoding instead of the 54936 conversion.
		/// </summary>
		public static string BytesToString (byte[] data, bool utf8 = false) {
			if (data == null)
				return "";
			string text = "";
			try {
				if (!utf8)
					text = GBKBytesToUtf8String (data);
				else
					text = System.Text.Encoding.UTF8.GetString (data);
			} catch (Exception e) {
				Debug.Log (e.Message);
				return "";
			}
			return RemoveCharsUnused (text);
		}
		/// <summary>
		/// Text with no NUL is returned unchanged.
		/// </summary>
		public static string RemoveCharsUnused (string text) {
			int idx = text.IndexOf ('\0');
			return idx < 0 ? text : text.Remove (idx);
		}
		public static string GBKBytesToUtf8String (byte[] data) {
			string text = System.Text.Encoding.UTF8.GetString (System.Text.Encoding.Convert (System.Text.Encoding.GetEncoding (54936), System.Text.Encoding.GetEncoding ("utf-8"), data));
			return RemoveCharsUnused (text);
		}
		public unsafe static string GBKBytesToUtf8String (byte* src, int len) {
			byte[] data = new byte[len];
			CopyBytes (src, data);
			string text = System.Text.Encoding.UTF8.GetString (System.Text.Encoding.Convert (System.Text.Encoding.GetEncoding (54936), System.Text.Encoding.GetEncoding ("utf-8"), data));
			return RemoveCharsUnused (text);
		}
		/// <summary>
		/// Each hash byte becomes two lowercase hex digits, padded so that 0x0a gives "0a", for 32
		/// characters in all.
		/// </summary>
		public static string MD5Encrypt (string strText) {
			System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create ();
			byte[] result = md5.ComputeHash (System.Text.Encoding.UTF8.GetBytes (strText));
			System.Text.StringBuilder strbul = new System.Text.StringBuilder ();
			for (int i = 0; i < result.Length; i++)
				strbul.Append (result[i].ToString ("x").PadLeft (2, '0'));
			return strbul.ToString ();
		}
		/// <summary>
		/// The most significant byte comes first, so 0x01020304 formats as 1.2.3.4.
		/// </summary>
		public static string IpString (uint ip) {
			return string.Format ("{0}.{1}.{2}.{3}", (ip >> 24) & 0xff, (ip >> 16) & 0xff, (ip >> 8) & 0xff, ip & 0xff);
		}
		/// <summary>
		/// A null array gives false and an empty one gives true.
		/// </summary>
		public static bool AllOk (bool[] ary) {
			if (ary == null)
				return false;
			bool ret = true;
			for (int i = 0; i < ary.Length; i++) {
				ret = ret && ary[i];
			}
			return ret;
		}

		/// <summary>  
		/// 获取结构体的字节数  
		/// </summary>  
		public static int SizeOfStruct (object obj) {
			return System.Runtime.InteropServices.Marshal.SizeOf (obj);
		}
		public static int SizeOfStruct (System.Type type) {
			return System.Runtime.InteropServices.Marshal.SizeOf (type);
		}

		/// <summary>  
		/// 结构体转化为byte数组  
		/// </summary>  
		/// <param name="obj"></param>  
		/// <returns></returns>  
		public static byte[] StructToBytes (object obj) {
			// bool is special-cased to one byte, because Marshal.SizeOf reports 4 bytes for a
			// bool.
			if (obj is bool)
				return new byte[1] { System.Convert.ToByte (obj) };
			//获取结构体大小  
			int size = System.Runtime.InteropServices.Marshal.SizeOf (obj);


			//在内存中分配一段结构体大小的字节空间  
			IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem (size);

			//创建byte数组  
			byte[] bytes = new byte[size];

			// The finally frees the block on every path, even if StructureToPtr throws.
			// DestroyStructure first releases any unmanaged memory the marshaler allocated for
			// reference fields.
			try {
				//将结构体数据拷贝到所分配空间  
				System.Runtime.InteropServices.Marshal.StructureToPtr (obj, intPtr, false);

				//拷贝到byte数组  
				System.Runtime.InteropServices.Marshal.Copy (intPtr, bytes, 0, size);

				return bytes;
			}
			finally {

				//释放内存空间
				System.Runtime.InteropServices.Marshal.DestroyStructure (intPtr, obj.GetType ());
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem (intPtr);
			}
		}

		/// <summary>  
		/// 将byte数组转化为结构体  
		/// </summary>  
		/// <param name="bytes"></param>  
		/// <param name="type"></param>  
		/// <returns></returns>  
		public static object BytesToStruct (byte[] bytes, Type type, int offset = 0) {
			// Copies at most the marshaled size from offset onward. For size 8, offset 4 and a
			// 20-byte array, bytes 4-11 are copied.
			int size = System.Runtime.InteropServices.Marshal.SizeOf (type);
			int leftBytes = bytes.Length - offset;
			if (leftBytes > size)
				leftBytes = size;
			IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem (size);
			try {
				System.Runtime.InteropServices.Marshal.Copy (bytes, offset, intPtr, leftBytes);
				object ret = System.Runtime.InteropServices.Marshal.PtrToStructure (intPtr, type);
				return ret;
			}
			finally {
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem (intPtr);
			}
		}

		/// <summary>
		/// obj must be non-null because its runtime type picks the struct type. It is replaced by
		/// the new boxed value, and the marshaled size is returned.
		/// </summary>
		public static int BytesToStruct (byte[] bytes, ref object obj, int offset = 0) {
			obj = BytesToStruct (bytes, obj.GetType (), offset);
			return System.Runtime.InteropServices.Marshal.SizeOf (obj);
		}

		/// <summary>
		/// With cnt 16, a 20-character string becomes its first 13 characters plus "...", 16
		/// characters in all.
		/// </summary>
		public static string GetSubStringWithDot (string src, int cnt = 16) {
			if (src.Length <= cnt - 3)
				return src;
			return src.Substring (0, cnt - 3) + "...";
		}
	}
}
