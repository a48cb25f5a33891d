using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A table slot without a cell of its own.
    /// </summary>
    public class StatsTableEmptyCellViewModel : StatsTableCellViewModel
    {
        public StatsTableEmptyCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager) : base(parentTable, model, undoRedoManager, false)
        {
        }
    }
}
