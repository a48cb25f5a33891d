/*
 * Keeps the marked-hands window to a single instance. If no window of that exact type exists, a
 * new one is shown with a fresh view model. Otherwise the existing window is restored and brought
 * to the front.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenMarkedHandsWindow()
        {
            // An exact type match is used, so a window subclassing MarkedHandsWindow does not
            // count as already open.
            var win = AppWindowsHelper.FindWindow(x => x.GetType() == typeof(MarkedHandsWindow));
            if (win is null)
            {
                new MarkedHandsWindow
                {
                    DataContext = new MarkedHandsWindowViewModel()
                }.SetOpenInCenterMouse().Show();
                return;
            }
            // Activate alone does not restore a minimized window, so the window is set back to
            // Normal first.
            if (win.WindowState == WindowState.Minimized)
            {
                win.WindowState = WindowState.Normal;
            }
            win.Activate();
        }
    }
}
