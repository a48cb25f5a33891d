/*
 * Keeps track of the centre of a ScrollViewer's visible area, in the coordinates of its scrolled
 * content, as a bindable attached point. Turning on IsTrackingEnabled subscribes to ScrollChanged,
 * and each event writes a new CenterPoint. ScrollChanged also fires when the viewport or extent
 * size changes, so resizing updates the point too.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class VisibleArea
    {
        public static readonly DependencyProperty IsTrackingEnabledProperty =
            DependencyProperty.RegisterAttached("IsTrackingEnabled", typeof(bool), typeof(VisibleArea),
                new PropertyMetadata(false, OnIsTrackingEnabledChanged));

        /// <summary>
        /// Stays at (0,0) until the first ScrollChanged after tracking starts.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.RegisterAttached("CenterPoint", typeof(Point), typeof(VisibleArea),
                new PropertyMetadata(new Point()));

        public static bool GetIsTrackingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTrackingEnabledProperty);
        }

        public static void SetIsTrackingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTrackingEnabledProperty, value);
        }

        public static Point GetCenterPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(CenterPointProperty);
        }

        public static void SetCenterPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(CenterPointProperty, value);
        }

        private static void OnIsTrackingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d;

            // Only a true value on a ScrollViewer starts tracking; other elements keep the default
            // point.
            if ((bool)e.NewValue && obj is ScrollViewer)
            {
                var sw = obj as ScrollViewer;
                sw.ScrollChanged += (s, e1) =>
                                    {
                                        // Offset plus half the viewport. For example, a
                                        // HorizontalOffset of 100 with a ViewportWidth of 400
                                        // gives X = 300. With logical scrolling these values are
                                        // in the panel's scroll units, not pixels.
                                        SetCenterPoint(obj, new Point(sw.HorizontalOffset + sw.ViewportWidth / 2.0,
                                                                      sw.VerticalOffset + sw.ViewportHeight / 2.0));
                                    };
            }
        }
    }
}
