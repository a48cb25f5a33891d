using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// An item the search dialog can find by its text.
    /// </summary>
    public interface ISearchableItem
    {
        string SearchableText { get; }
        bool HitsSearchCriteria { get; set; }
        int SearchPriority { get; set; }
    }

    /// <summary>
    /// A folder of searchable items; HasSearchHitedItems tells whether anything inside it hits.
    /// </summary>
    public interface ISearchableFolder
    {
        bool HasSearchHitedItems { get; set; }
        IEnumerable<ISearchableFolder> GetChildSearhableFolders();
        IEnumerable<ISearchableItem> GetChildSearchableItems();
    }

    public interface ISearchableItemsProvider
    {
        IEnumerable<ISearchableItem> GetSearchableItems();
    }

    /// <summary>
    /// Ranks how well a text hits the searched text; int.MaxValue means no hit.
    /// </summary>
    public interface ISearchHitPolicy
    {
        int GetHitSearchedTextPriority(string text, string searchedText);
    }

    public interface ISearchBoxObserver
    {
        void OnSearchStarted();
        void OnSearchCompleted();
        void OnSearchedTextChanged(string text);
    }
}
