using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the player's effective stack size.
    /// </summary>
    public class EffStacksizeCellContentViewModel : SystemStatCellContentViewModel
    {
        public EffStacksizeCellContentViewModel(EffStacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel) : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Effective stack size";
    }
}
