namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content whose entity can be cloned, the clone taking the entity's place in the cell.
    /// </summary>
    public interface IHasCloneAndReplaceExecute
    {
        object CloneAndReplaceExecute();
    }
}
