/*
 * When Enabled becomes true on a FrameworkElement, the element's ActualWidth and ActualHeight are
 * copied into the attached Size property on Loaded and on every SizeChanged, so bindings can read
 * the rendered size. Size stays at its default of 0 by 0 until the first of those events fires.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class SizeBindingHelper
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SizeBindingHelper), new PropertyMetadata(false, (a, b) =>
            {
                var el = a as FrameworkElement;

                if ((bool)b.NewValue)
                {
                    // Both events are needed: Loaded records the size once the element is loaded,
                    // and SizeChanged reports each later resize.
                    el.SizeChanged += (s, e1) => SetSize(el, new Size(el.ActualWidth, el.ActualHeight));
                    el.Loaded += (s, e1) => SetSize(el, new Size(el.ActualWidth, el.ActualHeight));
                }
            }));

        public static readonly DependencyProperty SizeProperty = DependencyProperty.RegisterAttached(
            "Size", typeof(Size), typeof(SizeBindingHelper), new PropertyMetadata(default(Size)));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static Size GetSize(DependencyObject obj)
        {
            return (Size)obj.GetValue(SizeProperty);
        }

        public static void SetSize(DependencyObject obj, Size value)
        {
            // The handlers also write through this setter, so a value set directly is replaced on
            // the next resize or load.
            obj.SetValue(SizeProperty, value);
        }
    }
}
