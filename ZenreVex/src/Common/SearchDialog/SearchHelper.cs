using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Finds items whose text contains the searched text, case ignored.
    /// </summary>
    public static class SearchHelper
    {
        /// <summary>
        /// Matches nearer the start of the text come first, then shorter texts; at most maxCount
        /// items. An empty search finds nothing.
        /// </summary>
        public static IEnumerable<T> SearchByContain<T>(string text, IEnumerable<T> items, Func<T, string> getText, int maxCount)
        {
            if (string.IsNullOrEmpty(text))
                return Enumerable.Empty<T>();

            return items
                .Select(x => (Item: x, Text: getText(x) ?? ""))
                .Select(x => (x.Item, x.Text, Index: x.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase)))
                .Where(x => x.Index >= 0)
                .OrderBy(x => x.Index).ThenBy(x => x.Text.Length)
                .Take(maxCount)
                .Select(x => x.Item);
        }
    }
}
