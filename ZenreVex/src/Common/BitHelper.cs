using System.Numerics;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads and writes bit fields packed into integers: a field is count bits starting at offset.
    /// </summary>
    public static class BitHelper
    {
        public static int GetBits(int data, int count, int offset)
        {
            return (data >> offset) & ((1 << count) - 1);
        }

        public static long GetBits(long data, int count, int offset)
        {
            return (data >> offset) & ((1L << count) - 1);
        }

        public static long SetBits(long data, int value, int count, int offset)
        {
            var mask = ((1L << count) - 1) << offset;
            return (data & ~mask) | (((long)value << offset) & mask);
        }

        public static bool GetBoolFromBits(long data, int offset)
        {
            return ((data >> offset) & 1) == 1;
        }

        public static long SetBool(long data, int offset, bool value)
        {
            return value ? data | (1L << offset) : data & ~(1L << offset);
        }

        /// <summary>
        /// Counts the bits of data that equal value.
        /// </summary>
        public static int GetBitsCount(int data, bool value)
        {
            return BitOperations.PopCount((uint)(value ? data : ~data));
        }

        /// <summary>
        /// Shifts data left by count bits and puts value into the freed low bits.
        /// </summary>
        public static int PushBits(int data, int value, int count)
        {
            return (data << count) | value;
        }
    }
}
