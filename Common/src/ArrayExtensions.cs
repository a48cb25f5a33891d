/*
 * Small array helpers: the second-to-last string, and an order-sensitive element-by-element
 * equality test.
 */
using System;

namespace Common
{
    public static class ArrayExtensions
    {
        public static string Penult(this string[] array)
        {
            // Needs at least two elements; shorter arrays throw IndexOutOfRangeException.
            return array[array.Length - 2];
        }


        public static bool ContainsEqualItems<T>(this T[] array, T[] otherArray)
        {
            if (array.Length != otherArray.Length)
                return false;
            for (int i = 0; i < array.Length; i++)
                if (!object.Equals(array[i], otherArray[i]))
                    return false;

            return true;
        }
    }
}
