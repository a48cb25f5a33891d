/*
 * Conversions between bool[] and BitArray plus two helpers: a search for any bit with a given
 * value and an in-place fill that returns the same array for chaining.
 */
using System.Collections;

namespace Common
{
    public static class BitArrayExtensions
    {
        public static bool Contains(this BitArray bits, bool value)
        {
            // An empty BitArray returns false for either value.
            for (int i = 0; i < bits.Length; i++)
                if (bits.Get(i) == value)
                    return true;
            return false;
        }


        public static bool[] SetToAll(this bool[] array, bool value)
        {
            for (int i = 0; i < array.Length; i++)
                array[i] = value;

            return array;
        }


        public static BitArray ToBitArray(this bool[] bits)
        {
            BitArray ret = null;
            if (ret == null)
                ret = new BitArray(bits.Length);

            // Copies bit by bit and keeps the length, e.g. {true,false} gives a two-bit array with
            // bit 0 set.
            for (int i = 0; i < bits.Length; i++)
                ret.Set(i, bits[i]);

            return ret;
        }


        public static bool[] ToBoolArray(this BitArray bits)
        {
            bool[] ret = null;

            if (ret == null)
                ret = new bool[bits.Count];

            for (int i = 0; i < bits.Count; ++i)
            {
                ret[i] = bits.Get(i);
            }

            return ret;
        }
    }
}
