using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public partial class Filter
    {
        /// <summary>
        /// The first action matching the predicate in each row of the street that has one.
        /// </summary>
        public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> predicate, Streets street)
        {
            return GetStreetOptions(street)?.ActionRows.Select(r => r.Actions.FirstOrDefault(predicate)).Where(x => x != null) ?? Enumerable.Empty<ActionInFilter>();
        }

        /// <summary>
        /// The options of the latest street that has actions; null when no street has any.
        /// </summary>
        public StreetFilterOptions GetLastActionsStreetData()
        {
            return Streets.Where(x => x.ActionRows.Any(r => r.Actions.Count > 0)).OrderBy(x => x.Street).LastOrDefault();
        }
    }
}
