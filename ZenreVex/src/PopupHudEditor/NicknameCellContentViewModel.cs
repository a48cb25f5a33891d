using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the player's nickname.
    /// </summary>
    public class NicknameCellContentViewModel : SystemStatCellContentViewModel
    {
        public NicknameCellContentViewModel(NicknameCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel) : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Nickname";
    }
}
