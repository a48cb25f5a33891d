/*
 * Extension helpers for sequences, lists, dictionaries and collections, most of them thin wrappers
 * over LINQ or the collection's own members. Where a method reads a collection and then changes it
 * (SortBy, RemoveAll, RemoveFirstValue), it either copies the keys or items into a list first or
 * stops enumerating before the change. EnumerateCatch reports a failing enumeration to a
 * SessionAdvanced instead of throwing, and InsertAndRefresh makes WPF views bound to a list show
 * an inserted item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// The items until the enumeration throws; the exception is logged to the session and ends it.
        /// </summary>
        public static IEnumerable<T> EnumerateCatch<T>(this IEnumerable<T> items, SessionAdvanced session)
        {
            // The using disposes the enumerator whether the loop ends normally, after a caught
            // exception, or because the caller stops iterating early.
            using (var enumerator = items.GetEnumerator())
                while (true)
                {
                    // Only MoveNext is guarded, because C# does not allow a yield return inside a
                    // try that has a catch; an exception thrown while reading Current still
                    // reaches the caller.
                    try
                    {
                        if (!enumerator.MoveNext())
                            yield break;
                    }
                    catch (Exception ex)
                    {
                        // The unique logging keys on the title and the exception's type and
                        // message, so the same failure repeated across calls is logged once per
                        // session.
                        session.LogExceptionUnique("in EnumerateCatch", ex);
                        yield break;
                    }
                    yield return enumerator.Current;
                }
        }

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector).ToList();
        }

        public static IEnumerable<T> ToIEnumerableWithSingleItem<T>(this T item)
        {
            yield return item;
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items.Where(x => x != null);
        }

        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T value)
        {
            return items.Where(x => !EqualityComparer<T>.Default.Equals(x, value));
        }

        /// <summary>
        /// The items' strings joined with the separator.
        /// </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> toString, string separator)
        {
            return string.Join(separator, items.Select(toString));
        }

        public static string AggregateToStr<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>
        /// The greatest selected value, or default for no items.
        /// </summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            // The values are materialized first so the empty case can be detected without
            // enumerating the source twice; Max on an empty sequence of a value type would throw.
            var values = items.Select(selector).ToList();
            return values.Count == 0 ? default(TResult) : values.Max();
        }

        /// <summary>
        /// The item with the smallest key (the first of equal ones), or default for no items.
        /// </summary>
        public static T WithMinValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
        {
            // OrderBy is a stable sort, so among equal keys the first in source order wins; the
            // whole sequence is sorted, not just scanned.
            return items.OrderBy(key).FirstOrDefault();
        }

        /// <summary>
        /// Sorts the list in place by the key (stable) and returns it.
        /// </summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> key)
        {
            // ToList runs the lazy OrderBy before Clear; without it, clearing would empty the
            // source the ordering still has to read.
            var sorted = list.OrderBy(key).ToList();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        public static int CountOf<T>(this IEnumerable<T> items, T value)
        {
            return items.Count(x => EqualityComparer<T>.Default.Equals(x, value));
        }

        public static bool IsDistinct<T>(this IEnumerable<T> items)
        {
            var seen = new HashSet<T>();
            // HashSet.Add returns false for a value already seen, and All stops at the first
            // false; an empty sequence gives true.
            return items.All(seen.Add);
        }

        /// <summary>
        /// True when the distinct numbers make one run without gaps, e.g. 5, 3, 4.
        /// </summary>
        public static bool IsInARowForDistinct(this IList<int> values)
        {
            // The values must be distinct: max minus min equals count minus 1 only for an unbroken
            // run, e.g. 5, 3, 4 gives 5 - 3 = 2 = 3 - 1. An empty list gives false.
            return values.Count > 0 && values.Max() - values.Min() == values.Count - 1;
        }

        public static void GetMinMax(this IEnumerable<int> values, ref int min, ref int max)
        {
            // Min and Max throw InvalidOperationException on an empty sequence, and the sequence
            // is enumerated twice.
            min = values.Min();
            max = values.Max();
        }

        /// <summary>
        /// Every combination of count items, in the list's order.
        /// </summary>
        public static IEnumerable<List<T>> GetCombo<T>(this IList<T> items, int count)
        {
            // The base case returns a new list, so each combination built by the Insert calls
            // below is a separate list that the caller may keep or change.
            if (count == 0)
            {
                yield return new List<T>();
                yield break;
            }
            // i stops where at least count items remain. For a, b, c and count 2 this yields
            // [a,b], [a,c], [b,c]; a count above the list's length yields nothing.
            for (int i = 0; i <= items.Count - count; i++)
                foreach (var rest in items.Skip(i + 1).ToList().GetCombo(count - 1))
                {
                    rest.Insert(0, items[i]);
                    yield return rest;
                }
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        /// <summary>
        /// Inserts the item and refreshes the list's default collection view, so bound views show it.
        /// </summary>
        public static void InsertAndRefresh<T>(this IList<T> list, int index, T item)
        {
            list.Insert(index, item);
            // GetDefaultView can return null, and then only the insert happens.
            System.Windows.Data.CollectionViewSource.GetDefaultView(list)?.Refresh();
        }

        /// <summary>
        /// Removes the first entry holding the value; false when there is none.
        /// </summary>
        public static bool RemoveFirstValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value)
        {
            // Returning right after Remove means the enumeration never continues over the changed
            // dictionary. "First" follows the dictionary's enumeration order.
            foreach (var pair in dictionary)
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                    return dictionary.Remove(pair.Key);
            return false;
        }

        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }

        public static bool RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.Remove(key);
        }

        /// <summary>
        /// Removes the entries that match; returns how many.
        /// </summary>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            // The keys are copied into a list before any Remove, so the dictionary is not changed
            // while Where still enumerates it.
            var keys = dictionary.Where(predicate).Select(x => x.Key).ToList();
            keys.ForEach(x => dictionary.Remove(x));
            return keys.Count;
        }

        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            // The key's list is created on its first value and added to in place afterwards.
            if (dictionary.TryGetValue(key, out var list))
                list.Add(value);
            else
                dictionary.Add(key, new List<TValue> { value });
        }

        public static bool AddIfNotContains<T>(this ICollection<T> items, T item)
        {
            // Contains is a linear search for lists, so for a List this costs a full scan per add.
            if (items.Contains(item))
                return false;
            items.Add(item);
            return true;
        }

        public static bool RemoveIfExists<T>(this ICollection<T> items, T item)
        {
            return items.Remove(item);
        }

        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Any(predicate);
        }
    }
}
