using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the player's stack size.
    /// </summary>
    public class StacksizeCellContentViewModel : SystemStatCellContentViewModel
    {
        public StacksizeCellContentViewModel(StacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel) : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Stack size";
    }
}
