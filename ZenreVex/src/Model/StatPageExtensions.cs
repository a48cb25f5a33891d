using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Lookups of tables, items, inner popups and pages in popups and stat pages.
    /// </summary>
    public static class StatPageExtensions
    {
        extension(StatPage page)
        {
            public StatsTable FirstTable => page.GetStatsTables().FirstOrDefault();
        }

        public static IEnumerable<StatsTable> GetStatsTables(this StatPage page)
        {
            return page.StatPageItems.Select(x => x.Content).OfType<StatsTable>();
        }

        /// <summary>
        /// The popups placed on the page (inner tabs).
        /// </summary>
        public static IEnumerable<Popup> GetChildPopups(this StatPage page)
        {
            return page.StatPageItems.Select(x => x.Content).OfType<Popup>();
        }

        /// <summary>
        /// The item holding the content; null for null content.
        /// </summary>
        public static StatPageItem GetStatPageItem(this StatPage page, ProtoObject content)
        {
            return content == null ? null : page.StatPageItems.FirstOrDefault(x => x.Content == content);
        }

        /// <summary>
        /// The page titled tab (case and outer spaces ignored); null when there is none.
        /// </summary>
        public static StatPage GetStatPage(this Popup popup, string tab)
        {
            return popup.StatPages.FirstOrDefault(x => string.Equals(x.Title?.Trim(), tab?.Trim(), System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The page innertab of the first inner popup of the page tab.
        /// </summary>
        public static StatPage GetStatPage(this Popup popup, string tab, string innertab)
        {
            return popup.GetStatPage(tab)?.GetChildPopups().Select(x => x.GetStatPage(innertab)).FirstOrDefault(x => x != null);
        }
    }
}
