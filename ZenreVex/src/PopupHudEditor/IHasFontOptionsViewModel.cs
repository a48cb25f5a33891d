namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content with a font of its own (not a templatable one).
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
    }
}
