using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ZenreVex.Common
{
    public static class DataContextTreeExtensions
    {
        /// <summary>
        /// The ancestors of the element whose data context is a T, the nearest first.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindParentsWithDataContext<T>(this DependencyObject element)
        {
            // The walk starts at the parent, so element's own data context is never checked. It is
            // lazy, so FirstOrDefault stops at the nearest match.
            for (var current = GetParent(element); current != null; current = GetParent(current))
                if (current is FrameworkElement fe && fe.DataContext is T)
                    yield return fe;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            // Visuals use the visual parent and fall back to the logical one when there is none.
            // Other objects, such as content elements, go only through the logical tree because
            // VisualTreeHelper throws on them.
            return element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }

        public static FrameworkElement FindParentWithDataContext<T>(this DependencyObject element)
        {
            return element.FindParentsWithDataContext<T>().FirstOrDefault();
        }
    }
}
