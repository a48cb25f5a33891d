namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content whose entity can be opened in its editor.
    /// </summary>
    public interface IHasEditExecute
    {
        void EditExecute();
    }
}
