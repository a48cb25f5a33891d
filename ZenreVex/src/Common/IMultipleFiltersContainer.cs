using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Content that holds several filters, such as a table of stat cells or a popup.
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
