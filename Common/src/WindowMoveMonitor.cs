using System;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Tells whether a window has been moved since its move monitoring was switched on.
    /// </summary>
    public static class WindowMoveMonitor
    {
        private static readonly DependencyProperty MouseMovedOnceProperty = DependencyProperty.RegisterAttached(
            "MouseMovedOnce", typeof(bool), typeof(WindowMoveMonitor), new PropertyMetadata(false));

        /// <summary>
        /// Once a move has set the flag, it stays true. Switching monitoring off does not reset it.
        /// </summary>
        public static bool GetMouseMovedOnce(this Window wnd)
        {
            return (bool)wnd.GetValue(MouseMovedOnceProperty);
        }

        public static void SetToMonitorMouseMove(this Window wnd, bool monitor)
        {
            // Removing the handler first keeps at most one attached, however often this is called
            // with true.
            wnd.LocationChanged -= OnLocationChanged;
            if (monitor)
                wnd.LocationChanged += OnLocationChanged;
        }

        private static void OnLocationChanged(object sender, EventArgs e)
        {
            ((Window)sender).SetValue(MouseMovedOnceProperty, true);
        }
    }
}
