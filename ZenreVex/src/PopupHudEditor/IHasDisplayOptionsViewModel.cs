namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An element with display conditions.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }
}
