using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out System.Drawing.Point point);

        /// <summary>
        /// The cursor position on the virtual screen in DPI units.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out System.Drawing.Point p);
            return new Point(p.X / DpiPixelExtensions.Scale, p.Y / DpiPixelExtensions.Scale);
        }
    }
}
