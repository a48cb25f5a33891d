using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the notes icon of the player.
    /// </summary>
    public class NotesIconCellContentViewModel : ViewModelBase<NotesIconCellContent>
    {
        public NotesIconCellContentViewModel(NotesIconCellContent model, object parent) : base(model, true, parent)
        {
        }
    }
}
