namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of an entity: ShowEditor in its window, ShowEditorDialog modally,
    /// returning the saved entity or null when cancelled.
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        void ShowEditor(T entity);

        T ShowEditorDialog(T entity);
    }
}
