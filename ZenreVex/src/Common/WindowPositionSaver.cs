/*
 * Saves and restores a Window's native placement through ConfigWindowsPositions, keyed by the
 * window's type name. Setting Enable to true hooks two events: SourceInitialized reads the stored
 * placement and applies it to the window handle, and Closing captures the current placement and
 * saves it. Because the key is the full type name, all windows of the same class share one stored
 * placement.
 */
using System.Windows;
using System.Windows.Interop;

namespace ZenreVex.Common
{
    public class WindowPositionSaver
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(WindowPositionSaver),
                new PropertyMetadata(false, OnEnableChanged));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The target is assumed to be a Window; other types fail when the events are hooked.
            if ((bool)e.NewValue)
            {
                (d as Window).SourceInitialized += OnWindowSourceInitialized;
                (d as Window).Closing += OnWindowClosing;
            }
        }

        /// <summary>
        /// Closing passes CancelEventArgs, which this EventArgs handler accepts. The store is saved
        /// on every close.
        /// </summary>
        private static void OnWindowClosing(object sender, System.EventArgs e)
        {
            Window window = sender as Window;

            ConfigWindowsPositions.I.SetPlacement(window.GetType().ToString(),
                                                  WindowPlacement.GetPlacement(new WindowInteropHelper(window).Handle));
            ConfigWindowsPositions.I.Save();
        }

        private static void OnWindowSourceInitialized(object sender, System.EventArgs e)
        {
            Window window = sender as Window;

            // SourceInitialized fires once the window handle exists but before the window is
            // shown, so the placement is applied before the window first appears.
            WindowPlacement.SetPlacement(new WindowInteropHelper(window).Handle, ConfigWindowsPositions.I.GetPlacement(window.GetType().ToString()));
        }
    }
}
