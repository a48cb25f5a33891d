/*
 * Returns the first child in the collection that is a FrameworkElement and satisfies the
 * predicate, skipping other children, or null when none matches or the collection is empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.Extensions
{
    public static class UIElementCollectionExtensions
    {
        public static FrameworkElement FirstFrameworkElementOrDefault(this UIElementCollection coll, Func<FrameworkElement, bool> predicate)
        {
            foreach (var child in coll)
            {
                if (child is FrameworkElement && predicate((FrameworkElement)child))
                    return (FrameworkElement)child;
            }

            return null;
        }
    }
}
