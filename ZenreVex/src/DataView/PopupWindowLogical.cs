using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A popup window holding one logical child; with PinOnMoved, moving the window pins it so it
    /// stays open when another popup opens.
    /// </summary>
    public class PopupWindowLogical : FrameworkElementLogical
    {
        public bool PinOnMoved = true;

        public PopupWindowLogical(FrameworkElementLogical child)
        {
            AddLogicalChild(child);
        }

        public override FrameworkElement GetRootView()
        {
            var window = new PopupWindow(0, 0);
            if (PinOnMoved)
            {
                window.LocationChanged += (s, e) =>
                {
                    if (window.IsLoaded)
                        PinableWindowHelper.SetIsPinned(window, true);
                };
            }
            return window;
        }
    }
}
