using System.Windows.Controls;

namespace ZenreVex.Hud.Controls.StatPageItems
{
    /// <summary>
    /// A border without a frame or background of its own: the container of a stat page item, which
    /// the item dresses as its place (HUD or popup) needs.
    /// </summary>
    public class BorderlessEmptyBorder : Border
    {
    }
}
