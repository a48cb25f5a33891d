using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The OK/Cancel window of the mass clone dialog; Content is the dialog's own view model.
    /// </summary>
    public class MassCloneDialogWindowViewModel : OkCancelDialogViewModel<MassCloneDialogResult>
    {
        public MassCloneDialogWindowViewModel(List<int> filters, MassCloneDialogResult initialDialogResult) : this(new MassCloneDialogViewModel(filters, initialDialogResult))
        {
        }

        private MassCloneDialogWindowViewModel(MassCloneDialogViewModel content) : base(content)
        {
            Content = content;
        }

        public MassCloneDialogViewModel Content { get; }
    }
}
