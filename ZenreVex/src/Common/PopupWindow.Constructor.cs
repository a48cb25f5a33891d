using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A topmost popup window sized to its content that opens near the mouse, shifted by
    /// mouseShiftX and mouseShiftY and kept inside the monitor.
    /// </summary>
    public partial class PopupWindow
    {
        public PopupWindow(double mouseShiftX, double mouseShiftY)
        {
            ShowInTaskbar = false;
            Topmost = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            this.SetToOpenNearMouseToFitMonitor(mouseShiftX, mouseShiftY);
        }
    }
}
