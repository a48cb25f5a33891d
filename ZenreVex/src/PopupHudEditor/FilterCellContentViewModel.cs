using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model of a cell showing the stat of a filter.
    /// </summary>
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent) : base(model, undoRedoManager, parent)
        {
        }
    }
}
