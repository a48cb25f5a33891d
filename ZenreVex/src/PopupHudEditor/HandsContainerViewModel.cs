using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a page item showing the player's hands.
    /// </summary>
    public class HandsContainerViewModel : ViewModelBase<HandsContainer>
    {
        public HandsContainerViewModel(HandsContainer model, ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager, object parent) : base(model, true, parent)
        {
        }
    }
}
