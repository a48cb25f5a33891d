using System;
using System.Linq;

namespace Common
{
    public static class ComparisonHelper
    {
        /// <summary>
        /// Throws on an empty array. On a tie, the earlier value is kept.
        /// </summary>
        public static T Max<T>(params T[] values) where T : IComparable<T>
        {
            return values.Aggregate((a, b) => b.CompareTo(a) > 0 ? b : a);
        }

        public static T Min<T>(params T[] values) where T : IComparable<T>
        {
            // On a tie, the earlier value is kept.
            return values.Aggregate((a, b) => b.CompareTo(a) < 0 ? b : a);
        }
    }
}
