using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenreVex.Common
{
    public static class LinqExtensions
    {
        public static ObservableCollection<TResult> ToObservableCollection<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return new ObservableCollection<TResult>(source.Select(selector));
        }

        /// <summary>
        /// Removes the items that match the predicate; returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            var toRemove = collection.Where(predicate).ToList();
            toRemove.ForEach(x => collection.Remove(x));
            return toRemove.Count;
        }

        /// <summary>
        /// The first item of each distinct key, in order.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            var seen = new HashSet<TKey>();
            return source.Where(x => seen.Add(key(x)));
        }

        /// <summary>
        /// Whether at least count items match the predicate (stops counting there).
        /// </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> source, int count, Func<T, bool> predicate)
        {
            return count <= 0 || source.Where(predicate).Skip(count - 1).Any();
        }

        /// <summary>
        /// The item with the greatest key (the first of equals), or default for no items.
        /// </summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            var comparer = Comparer<TKey>.Default;
            T result = default;
            TKey max = default;
            bool any = false;
            foreach (var item in source)
            {
                var k = key(item);
                if (!any || comparer.Compare(k, max) > 0)
                {
                    result = item;
                    max = k;
                    any = true;
                }
            }
            return result;
        }
    }
}
