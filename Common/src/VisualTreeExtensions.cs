using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The element's parent in the visual tree, or in the logical tree where it has no visual one.
        /// </summary>
        private static DependencyObject GetParentObject(this DependencyObject el)
        {
            var parent = el is Visual || el is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(el) : null;
            return parent ?? LogicalTreeHelper.GetParent(el);
        }

        /// <summary>
        /// The nearest ancestor (the element itself excluded) that fits the predicate, or null.
        /// </summary>
        public static DependencyObject FindParent(this DependencyObject el, Func<DependencyObject, bool> predicate)
        {
            for (var parent = el.GetParentObject(); parent != null; parent = parent.GetParentObject())
                if (predicate(parent))
                    return parent;
            return null;
        }

        public static T FindParent<T>(this DependencyObject el) where T : DependencyObject
        {
            return (T)el.FindParent(x => x is T);
        }

        public static Window FindParentWindow(this DependencyObject el)
        {
            return el as Window ?? el.FindParent<Window>() ?? Window.GetWindow(el);
        }

        /// <summary>
        /// The nearest data context of type T of the element or its ancestors, or default.
        /// </summary>
        public static T FindParentsDataContext<T>(this DependencyObject el)
        {
            var all = el.FindAllParentsDataContexts<T>();
            return all.Count > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// The distinct data contexts of type T of the element and its ancestors, the nearest first.
        /// </summary>
        public static List<T> FindAllParentsDataContexts<T>(this DependencyObject el)
        {
            var result = new List<T>();
            for (var current = el; current != null; current = current.GetParentObject())
                if (current is FrameworkElement fe && fe.DataContext is T context && !result.Contains(context))
                    result.Add(context);
            return result;
        }

        public static T WithMargin<T>(this T el, double left = 0, double top = 0, double right = 0, double bottom = 0) where T : FrameworkElement
        {
            el.Margin = new Thickness(left, top, right, bottom);
            return el;
        }

        public static T ShiftMargin<T>(this T el, double dx, double dy) where T : FrameworkElement
        {
            el.Margin = new Thickness(el.Margin.Left + dx, el.Margin.Top + dy, el.Margin.Right, el.Margin.Bottom);
            return el;
        }
    }
}
