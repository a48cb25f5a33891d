using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A node of the logical tree that describes a view: it creates its root view, holds its children
    /// and layout, and adds or removes its children's views (see ManualTreeHelper).
    /// </summary>
    public abstract class FrameworkElementLogical
    {
        public readonly List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();
        public FrameworkElementLogical Parent;
        public FrameworkElement RootView;
        public bool IsInitialized;
        public bool RequiresUpdate;
        public bool IsRemovedFromVisualTree;
        public Thickness Margin;
        public HorizontalAlignment? HorizontalAlignment;
        public VerticalAlignment? VerticalAlignment;

        /// <summary>
        /// Null when there are no children.
        /// </summary>
        public FrameworkElementLogical FirstChild => Children.FirstOrDefault();

        public abstract FrameworkElement GetRootView();

        /// <summary>
        /// Applies the logical's margin (when set) and alignment to the view and returns it.
        /// </summary>
        public FrameworkElement SetProperties(FrameworkElement view)
        {
            // A zero margin is taken as unset and leaves the view's own margin in place, so a
            // logical can't force a margin of zero. Unset alignments are likewise left alone.
            if (Margin != default(Thickness))
                view.Margin = Margin;
            if (HorizontalAlignment.HasValue)
                view.HorizontalAlignment = HorizontalAlignment.Value;
            if (VerticalAlignment.HasValue)
                view.VerticalAlignment = VerticalAlignment.Value;
            return view;
        }

        public virtual void PopulateRootView(FrameworkElement rootView)
        {
        }

        /// <summary>
        /// Returns the view to show after an update; a view other than rootView replaces it.
        /// </summary>
        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return SetProperties(rootView);
        }

        /// <summary>
        /// Puts child into rootView according to the kind of container. A Decorator or
        /// ContentControl holds one child, so adding replaces the previous one. A view of any other
        /// kind gets no child.
        /// </summary>
        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            switch (rootView)
            {
                case Panel panel: panel.Children.Add(child); break;
                case Decorator decorator: decorator.Child = child; break;
                case ItemsControl items: items.Items.Add(child); break;
                case ContentControl content: content.Content = child; break;
            }
        }

        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            switch (rootView)
            {
                case Panel panel: panel.Children.Remove(child); break;
                // Cleared only when child is the current child, so removing an old view never
                // drops one put there later.
                case Decorator decorator when decorator.Child == child: decorator.Child = null; break;
                case ItemsControl items: items.Items.Remove(child); break;
                case ContentControl content when content.Content == child: content.Content = null; break;
            }
        }

        /// <summary>
        /// OfType drops null, so an empty Decorator or ContentControl yields no views. It also
        /// drops content that isn't a FrameworkElement, such as a plain string.
        /// </summary>
        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            switch (rootView)
            {
                case Panel panel: return panel.Children.OfType<FrameworkElement>();
                case Decorator decorator: return new[] { decorator.Child }.OfType<FrameworkElement>();
                case ItemsControl items: return items.Items.OfType<FrameworkElement>();
                case ContentControl content: return new[] { content.Content }.OfType<FrameworkElement>();
            }
            return Enumerable.Empty<FrameworkElement>();
        }

        public void AddLogicalChild(FrameworkElementLogical child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveLogicalChild(FrameworkElementLogical child)
        {
            // Parent is cleared only when the child was in this list.
            if (Children.Remove(child))
                child.Parent = null;
        }
    }

    public class GridLogical : FrameworkElementLogical
    {
        public override FrameworkElement GetRootView()
        {
            return new Grid();
        }
    }

    public class BorderLogical : FrameworkElementLogical
    {
        public override FrameworkElement GetRootView()
        {
            return UpdateView(new Border());
        }

        /// <summary>
        /// Reapplies margin and alignment to an existing border, so the same border can be updated
        /// in place.
        /// </summary>
        public Border UpdateView(Border border)
        {
            SetProperties(border);
            return border;
        }
    }

    public static class FrameworkElementLogicalExtensions
    {
        /// <summary>
        /// Right and bottom margins are always zero.
        /// </summary>
        public static T WithMargin<T>(this T logical, double left, double top) where T : FrameworkElementLogical
        {
            logical.Margin = new Thickness(left, top, 0, 0);
            return logical;
        }

        public static T AlignTopLeft<T>(this T logical) where T : FrameworkElementLogical
        {
            logical.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            logical.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            return logical;
        }
    }
}
