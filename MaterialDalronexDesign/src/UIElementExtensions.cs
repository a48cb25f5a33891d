using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// True if a logical parent of element, below until, matches predicate.
        /// </summary>
        public static bool ContainsLogicalParentUntil(UIElement element, UIElement until, Func<DependencyObject, bool> predicate)
        {
            // The walk starts at the parent, so element itself is never tested. until is excluded,
            // and if until is not an ancestor the walk ends at the root.
            for (var parent = LogicalTreeHelper.GetParent(element); parent != null && parent != until; parent = LogicalTreeHelper.GetParent(parent))
                if (predicate(parent))
                    return true;
            return false;
        }

        /// <summary>
        /// True if a visual parent of element, below until, matches predicate.
        /// </summary>
        public static bool ContainsParentUntil(UIElement element, UIElement until, Func<DependencyObject, bool> predicate)
        {
            // Same rule over the visual tree.
            for (var parent = VisualTreeHelper.GetParent(element); parent != null && parent != until; parent = VisualTreeHelper.GetParent(parent))
                if (predicate(parent))
                    return true;
            return false;
        }

        public static void AnimateOpacity(this UIElement element, int durationMs, double from, double to, IEasingFunction easingFunction, FillBehavior fillBehavior)
        {
            // Replaces any running opacity animation. With FillBehavior.Stop, opacity falls back
            // to its base value when the animation ends.
            element.BeginAnimation(UIElement.OpacityProperty,
                new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationMs), fillBehavior) { EasingFunction = easingFunction });
        }
    }
}
