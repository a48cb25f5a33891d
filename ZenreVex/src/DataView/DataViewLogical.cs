/*
 * Three subclasses of FrameworkElementLogical each build a new WPF element in GetRootView. The
 * dock panel and tab item versions also override AddChild to place a child inside the element they
 * built. The window version returns a bare Window and does not read its own fields there.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public double Right;
        public bool IsTranparent;

        public override FrameworkElement GetRootView()
        {
            return new Window();
        }
    }

    public class DockPanelLogical : FrameworkElementLogical
    {
        public override FrameworkElement GetRootView()
        {
            return new DockPanel();
        }

        /// <summary>
        /// The cast uses as, so rootView has to be the DockPanel returned by GetRootView; children
        /// are appended in the order of the calls.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as DockPanel).Children.Add(child);
        }
    }

    public class TabItemLogical : FrameworkElementLogical
    {
        public string Header;

        public override FrameworkElement GetRootView()
        {
            // Header is read when the element is created, so it has to be set before GetRootView
            // is called.
            return new TabItem { Header = Header };
        }

        /// <summary>
        /// Content holds a single element, so each call replaces the previous child instead of
        /// adding another.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as TabItem).Content = child;
        }
    }
}
