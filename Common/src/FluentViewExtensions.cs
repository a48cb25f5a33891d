using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// Fluent building of small WPF element trees in code.
    /// </summary>
    public static class FluentViewExtensions
    {
        /// <summary>
        /// Background and rounded corners. The overload below draws a border line instead.
        /// </summary>
        public static Border PackIntoBorder(this UIElement el, Brush background, double cornerRadius)
        {
            return new Border { Child = el, Background = background, CornerRadius = new CornerRadius(cornerRadius) };
        }

        public static Border PackIntoBorder(this UIElement el, string color, double thickness)
        {
            return new Border { Child = el, BorderBrush = color.ToBrush(), BorderThickness = new Thickness(thickness) };
        }

        public static T WithPadding<T>(this T border, double padding) where T : Border
        {
            border.Padding = new Thickness(padding);
            return border;
        }

        /// <summary>
        /// Children are appended in argument order after any existing ones.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (var child in children)
                panel.Children.Add(child);
            return panel;
        }

        public static T AlignToCenter<T>(this T el) where T : FrameworkElement
        {
            el.HorizontalAlignment = HorizontalAlignment.Center;
            return el;
        }

        /// <summary>
        /// Collapses the element the given time after it is loaded.
        /// </summary>
        public static T HideAfterLoaded<T>(this T el, int milliseconds) where T : FrameworkElement
        {
            // Loaded can fire more than once. Each time starts a new timer, so the delay is
            // counted again from every load.
            el.Loaded += (s, e) =>
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
                timer.Tick += (ts, te) =>
                {
                    // Stopping the timer makes it fire only once.
                    timer.Stop();
                    el.Visibility = Visibility.Collapsed;
                };
                timer.Start();
            };
            return el;
        }
    }
}
