namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An element whose display-conditions marker can be hidden.
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; }
    }
}
