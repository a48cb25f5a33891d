using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A list of filters (e.g. those a display condition needs the player to hit).
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
    {
        public FiltersListViewModel(List<Filter> model) : base(model, null, x => new MultiEntityViewModel<Filter>(x))
        {
        }

        /// <summary>
        /// Adds the filter the user picks in the search dialog.
        /// </summary>
        public override void OnAddNewItemExecute()
        {
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();
            if (filter != null)
                AddItem(CreateViewModelInstance(filter));
        }
    }
}
