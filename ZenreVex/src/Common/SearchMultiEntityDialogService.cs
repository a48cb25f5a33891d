using System.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Lets the user pick a saved entity by name in the search dialog; null when none is picked.
    /// </summary>
    public static class SearchMultiEntityDialogService
    {
        public static Filter ShowFilterSearchDialog() => ShowSearchDialog<Filter>();

        public static T ShowSearchDialog<T>() where T : MultiEntity
        {
            // With no repository registered, the dialog still opens, with an empty list.
            var entities = Workflow.Get<Repository<T>>()?.ListObjects ?? Enumerable.Empty<T>();
            // The dialog title is the type name, e.g. "Filter". A closed dialog with nothing
            // picked gives null.
            return SearchDialogService<SearchableEntity<T>>.ShowSearchDialog(typeof(T).Name, entities.Select(x => new SearchableEntity<T>(x)).ToList())?.Entity;
        }

        private class SearchableEntity<T> : ISearchableItem where T : MultiEntity
        {
            public SearchableEntity(T entity)
            {
                Entity = entity;
            }

            public T Entity { get; }

            public string SearchableText => Entity.Name;

            public bool HitsSearchCriteria { get; set; }

            public int SearchPriority { get; set; }

            /// <summary>
            /// Shows the name in the dialog's list, the same text it is searched by.
            /// </summary>
            public override string ToString() => Entity.Name;
        }
    }
}
