using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks the popup that a cell opens on click; AssigenPopupId is 0 while none is picked.
    /// </summary>
    public class AssignedPopupDialogViewModel : ObservableObject
    {
        private int _assigenPopupId;

        public AssignedPopupDialogViewModel(int assigenPopupId)
        {
            _assigenPopupId = assigenPopupId;
        }

        public int AssigenPopupId
        {
            get => _assigenPopupId;
            set { _assigenPopupId = value; RaisePropertyChanged(nameof(AssigenPopupId)); }
        }
    }
}
