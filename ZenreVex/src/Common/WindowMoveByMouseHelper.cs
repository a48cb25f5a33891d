using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Lets a window be dragged by the left mouse button on any part that does not handle the click.
    /// </summary>
    public static class WindowMoveByMouseHelper
    {
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool move = true) where T : Window
        {
            wnd.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            if (move)
                wnd.MouseLeftButtonDown += OnMouseLeftButtonDown;
            return wnd;
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((Window)sender).DragMove();
        }
    }
}
