using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a page item showing the player's notes.
    /// </summary>
    public class NotesContainerViewModel : ViewModelBase<NotesContainer>
    {
        public NotesContainerViewModel(NotesContainer model, object parent) : base(model, true, parent)
        {
        }
    }
}
