/*
 * Shows the mass clone dialog for the given filter list: one view model drives both the OK/Cancel
 * frame and, through its Content, the inner view, and a new DialogService returns its result.
 */
using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogService : IMassCloneDialogService
    {
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var dialog = new MassCloneDialogWindowViewModel(filters, new MassCloneDialogResult());
            var dialogView = new Common.OkCancelDialogView()
            {
                DataContext = dialog,
                Content = new MassCloneDialogView()
                {
                    DataContext = dialog.Content
                },
                MaxHeight = 780,
            };
            var dialogService = new DialogService();
            return dialogService.ShowDialog<MassCloneDialogResult>(dialog, dialogView);
        }
    }
}
