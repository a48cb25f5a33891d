namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that keeps its own undo and redo history.
    /// </summary>
    public interface IUndoRedoScope
    {
    }
}
