/*
 * Keeps only paths ending in .txt or .xml; EndsWith here is case-sensitive, so a name ending in
 * .TXT is dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files)
        {
            return files.Where(x => x.EndsWith(".txt") || x.EndsWith(".xml"));
        }
    }
}
