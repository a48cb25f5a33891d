/*
 * Stores an attached IsPinned flag on windows, false by default. CloseIfNotPinned closes a window
 * only when that flag is unset, so pinned windows stay open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.Common
{
    public class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached(
            "IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }

        public static void CloseIfNotPinned(Window window)
        {
            // A window that was never marked keeps the false default and is closed.
            if (!GetIsPinned(window))
                window.Close();
        }
    }
}
