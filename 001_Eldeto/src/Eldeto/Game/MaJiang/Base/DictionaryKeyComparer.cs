/*
 * Equality comparers for dictionary keys of int, uint, char, byte and two game enums. Each
 * compares by value and hashes to the key's own numeric value. Each class hands out one shared
 * instance, created on the first read of its Instance property.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Game.MaJiang.Base
{
    /// <summary>
    /// Values are compared with int.Equals, so two keys match exactly when their numbers are equal.
    /// </summary>
    public class DictionaryIntKeyComparer : IEqualityComparer<int>
    {
        /// <summary>
        /// Stays null until Instance is first read; every later read returns that same object.
        /// </summary>
        static DictionaryIntKeyComparer s_Instance = null;
        public static DictionaryIntKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryIntKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(int x, int y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(int obj)
        {
            // Identity hash: key 7 hashes to 7, and distinct ints always get distinct hashes.
            return obj;
        }
    }

    public class DictionaryUIntKeyComparer : IEqualityComparer<uint>
    {
        static DictionaryUIntKeyComparer s_Instance = null;
        public static DictionaryUIntKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryUIntKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(uint x, uint y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(uint obj)
        {
            // The cast keeps the bit pattern in an unchecked context, so 4294967295 hashes to -1
            // and distinct uints still get distinct hashes.
            return (int)obj;
        }
    }

    public class DictionaryCharKeyComparer : IEqualityComparer<char>
    {
        static DictionaryCharKeyComparer s_Instance = null;
        public static DictionaryCharKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryCharKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(char x, char y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(char obj)
        {
            // The hash is the UTF-16 code unit, so 'A' hashes to 65.
            return Convert.ToInt32(obj);
        }
    }

    public class DictionaryByteKeyComparer : IEqualityComparer<byte>
    {
        static DictionaryByteKeyComparer s_Instance = null;
        public static DictionaryByteKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryByteKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(byte x, byte y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(byte obj)
        {
            // Bytes 0 to 255 hash to themselves, so every key has its own bucket value.
            return obj;
        }
    }

    public class DictionaryMaJiangPaiTypesKeyComparer : IEqualityComparer<MaJiangPaiTypes>
    {
        static DictionaryMaJiangPaiTypesKeyComparer s_Instance = null;
        public static DictionaryMaJiangPaiTypesKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryMaJiangPaiTypesKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(MaJiangPaiTypes x, MaJiangPaiTypes y)
        {
            // Enum equality compares the underlying values.
            return x == y;
        }

        public int GetHashCode(MaJiangPaiTypes obj)
        {
            // Only the low eight bits of the enum value feed the hash; values that differ above
            // them share a hash, and Equals still tells them apart.
            return (byte)obj;
        }
    }

    public class DictionaryMjBaseDefKeyComparer : IEqualityComparer<MjBaseDef>
    {
        static DictionaryMjBaseDefKeyComparer s_Instance = null;
        public static DictionaryMjBaseDefKeyComparer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new DictionaryMjBaseDefKeyComparer();
                }
                return s_Instance;
            }
        }

        public bool Equals(MjBaseDef x, MjBaseDef y)
        {
            return x == y;
        }

        public int GetHashCode(MjBaseDef obj)
        {
            // The hash is the enum's value cast to int.
            return (int)obj;
        }
    }
}
