using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A window listing hands one under another, each drawn by a HandView; the list scrolls when it
    /// is taller than the window.
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            var list = new StackPanel();
            hands.Select(x => new HandView(x)).ToList().ForEach(x => list.Children.Add(x));
            Content = new ScrollViewer { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            SizeToContent = SizeToContent.WidthAndHeight;
            Topmost = true;
            ShowInTaskbar = false;
        }
    }
}
