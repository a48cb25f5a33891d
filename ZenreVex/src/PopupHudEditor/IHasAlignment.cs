using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content that can be aligned inside its cell.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
    }
}
