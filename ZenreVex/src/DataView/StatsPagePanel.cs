using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The panel of a popup's stat page: its items one under another.
    /// </summary>
    public class StatsPagePanel : StackPanel
    {
    }
}
