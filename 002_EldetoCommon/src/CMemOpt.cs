/*
 * Copies data between managed structures and byte arrays through a temporary unmanaged buffer, and
 * offers element-by-element fill and copy loops over arrays in the style of the C functions they
 * are named after. All members are static and keep no state.
 */
using System;
using System.Runtime.InteropServices;

namespace Eldeto.Common
{
  class CMemOpt
  {
    //结构体转byte数组
    public static byte[] StructToBytes(object structObj)
    {
      //得到结构体的大小

      int size = Marshal.SizeOf(structObj);
      //创建byte数组
      byte[] bytes = new byte[size];
      //分配结构体大小的内存空间
      IntPtr structPtr = Marshal.AllocHGlobal(size);
      //将结构体拷到分配好的内存空间
      Marshal.StructureToPtr(structObj, structPtr, false);
      //从内存空间拷到byte数组
      Marshal.Copy(structPtr, bytes, 0, size);
      //释放内存空间
      Marshal.FreeHGlobal(structPtr);
      //返回byte数组
      return bytes;
    }

    // byte数组转结构体
    public static object BytesToStuct(byte[] bytes, Type type)
    {
      //得到结构体的大小
      int size = Marshal.SizeOf(type);
      //byte数组长度小于结构体的大小
      if (size > bytes.Length)
      {
        //返回空
        return null;
      }
      //分配结构体大小的内存空间
      IntPtr structPtr = Marshal.AllocHGlobal(size);
      //将byte数组拷到分配好的内存空间
      Marshal.Copy(bytes, 0, structPtr, size);
      //将内存空间转换为目标结构体
      object obj = Marshal.PtrToStructure(structPtr, type);
      //释放内存空间
      Marshal.FreeHGlobal(structPtr);
      //返回结构体
      return obj;
    }

    /// <summary>
    /// Writes value into dest[0] through dest[len-1]. A len of zero or less leaves dest unchanged.
    /// A len above dest.Length throws IndexOutOfRangeException after the earlier elements are
    /// already set.
    /// </summary>
    public static void memset(byte[] dest, byte value, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = value;
      }
    }

    public static void memset(char[] dest, char value, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = value;
      }
    }

    /// <summary>
    /// Copies the first len elements from src into dest, front to back. Both arrays must hold at
    /// least len elements, or an IndexOutOfRangeException stops the copy part way.
    /// </summary>
    public static void memcpy(byte[] dest, byte[] src, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = src[i];
      }
    }

    public static void memcpy(sbyte[] dest, sbyte[] src, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = src[i];
      }
    }

    public static void memcpy(char[] dest, char[] src, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = src[i];
      }
    }

    public static void memcpy(int[] dest, int[] src, int len)
    {
      for (int i = 0; i < len; i++)
      {
        dest[i] = src[i];
      }
    }

    /// <summary>
    /// Copies len elements from src, starting at srcStartIndex, into dest starting at
    /// destStartIndex. For example, len 3, destStartIndex 2 and srcStartIndex 5 writes src[5..7]
    /// into dest[2..4].
    /// </summary>
    public static void memcpy(char[] dest, char[] src, int len, int destStartIndex, int srcStartIndex)
    {
      for (int i = 0; i < len; i++)
      {
        dest[destStartIndex + i] = src[i + srcStartIndex];
      }
    }

    public static void memcpy(byte[] dest, byte[] src, int len, int destStartIndex, int srcStartIndex)
    {
      for (int i = 0; i < len; i++)
      {
        dest[destStartIndex + i] = src[i + srcStartIndex];
      }
    }

    public static void memcpy(sbyte[] dest, sbyte[] src, int len, int destStartIndex, int srcStartIndex)
    {
      for (int i = 0; i < len; i++)
      {
        dest[destStartIndex + i] = src[i + srcStartIndex];
      }
    }

    /// <summary>
    /// Each byte is cast to sbyte, so values 128 to 255 come out as -128 to -1; for example, 200
    /// becomes -56.
    /// </summary>
    public static void memcpy(sbyte[] dest, byte[] src, int len, int destStartIndex, int srcStartIndex)
    {
      for (int i = 0; i < len; i++)
      {
        dest[destStartIndex + i] = (sbyte)src[i + srcStartIndex];
      }
    }
  }
}
