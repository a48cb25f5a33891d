using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo.Common {
    public static class DoubleExtensions {
        private const double Epsilon = 0.0001;

        public static bool IsAlmostEqual(this double value, double other) => Math.Abs(value - other) < Epsilon;

        public static bool IsAlmostZero(this double value) => value.IsAlmostEqual(0);
    }

    public static class EnumerableExtensions {
        /// <summary>
        /// Index of the first item matching the predicate, -1 if none does.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate) {
            for (int i = 0; i < list.Count; i++) {
                if (predicate(list[i])) return i;
            }
            return -1;
        }

        /// <summary>
        /// Every item once, starting after the given index and wrapping round, so the item at the
        /// index comes last; -1 starts from the first item.
        /// </summary>
        public static IEnumerable<T> RoundEnumerateNext<T>(this IList<T> list, int index) {
            for (int i = 1; i <= list.Count; i++) {
                yield return list[(index + i) % list.Count];
            }
        }

        /// <summary>
        /// The largest selected value, or the type's default for an empty sequence.
        /// </summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) {
            return source.Select(selector).DefaultIfEmpty().Max();
        }
    }
}
