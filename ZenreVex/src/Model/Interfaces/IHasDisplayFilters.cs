using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// An object that shows or hides itself by the filters whose ids it holds.
    /// </summary>
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }

    /// <summary>
    /// An object that refers to filters that must be imported along with it.
    /// </summary>
    public interface IHasFiltersToImport
    {
        IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds);
    }
}
