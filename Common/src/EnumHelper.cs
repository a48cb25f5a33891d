using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// All values of the enum T, in the order of their numbers.
        /// </summary>
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues<T>();
        }

        /// <summary>
        /// The single-bit values of T that are set in a flags value.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this T value) where T : struct, Enum
        {
            return GetValues<T>().Where(x => IsSingleBit(Convert.ToUInt64(x)) && value.HasFlag(x));
        }

        private static bool IsSingleBit(ulong bits)
        {
            return bits != 0 && (bits & (bits - 1)) == 0;
        }
    }
}
