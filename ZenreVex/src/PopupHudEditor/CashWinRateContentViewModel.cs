using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the player's cash win rate.
    /// </summary>
    public class CashWinRateContentViewModel : SystemStatCellContentViewModel
    {
        public CashWinRateContentViewModel(CashWinRateCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel) : base(model, undoRedoManager, parent, setModel)
        {
        }

        public override string Name => "Cash win rate";
    }
}
