/*
 * Shows a search dialog over the given items through DialogService, pairing a
 * SearchInListDialogViewModel with a SearchInListDialogView that has a 12-unit margin, optionally
 * styles the window, and returns the item the dialog yields.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchDialogService<T> where T : class, ISearchableItem
    {
        public static T ShowSearchDialog(string watermark, IEnumerable<T> itemsToSearch, System.Action<System.Windows.Window> applyStyleToWnd = null)
        {
            return new DialogService().ShowDialog<T>(
                new SearchInListDialogViewModel<T>(watermark, itemsToSearch, false),
                new SearchInListDialogView().WithMargin(12, 12, 12, 12), applyStyleToWnd
            );
        }
    }
}
