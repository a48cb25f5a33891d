namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content whose entity can be cloned; returns the clone.
    /// </summary>
    public interface IHasCloneExecute
    {
        object CloneExecute();
    }
}
