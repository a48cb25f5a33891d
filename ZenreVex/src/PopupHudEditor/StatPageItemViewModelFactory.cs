using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Creates the editor view model of a stat page item, by the kind of its content.
    /// </summary>
    public static class StatPageItemViewModelFactory
    {
        public static StatPageItemViewModel GetViewModel(StatPageItem item, UndoRedoManager undoRedoManager, object parent)
        {
            if (item.Content is StatsTable table)
                return new StatsTablePageItemViewModel(item, new StatsTableViewModel(table, undoRedoManager, null), undoRedoManager, parent);
            if (item.Content is PreflopDiagramOptions diagram)
                return new PreflopDiagramPageItemViewModel(item, new PreflopDiagramViewModel(diagram, undoRedoManager, null), undoRedoManager, parent);
            return new StatPageItemViewModel(item, EditorFactory.GetViewModel(item.Content, undoRedoManager, null), undoRedoManager, parent);
        }
    }
}
