using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Win32 calls that find top-level windows by title and read or set their placement on screen.
    /// </summary>
    public static class WinApiHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc enumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref System.Drawing.Point point);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        /// <summary>
        /// The error code of the last Win32 call declared with SetLastError.
        /// </summary>
        public static int GetLastError() => Marshal.GetLastWin32Error();

        public static Rect ToRect(RECT rect) => new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);

        /// <summary>
        /// The window's client area on screen in DPI units, or null when the window no longer exists.
        /// </summary>
        public static Rect? GetClientArea(IntPtr hWnd)
        {
            var topLeft = new System.Drawing.Point();
            if (!GetClientRect(hWnd, out RECT rect) || !ClientToScreen(hWnd, ref topLeft))
                return null;
            return new Rect(topLeft.X, topLeft.Y, rect.Right, rect.Bottom).InDpiPixels();
        }

        /// <summary>
        /// The first top-level window whose title matches and, when className is given, whose class is
        /// className; IntPtr.Zero when there is none.
        /// </summary>
        public static IntPtr FindTable(Func<string, bool> titlePredicate, string className = null) => FindWindow(titlePredicate, className, false);

        /// <summary>
        /// Like FindTable, but only visible windows are considered.
        /// </summary>
        public static IntPtr FindTablePacific(Func<string, bool> titlePredicate, string className) => FindWindow(titlePredicate, className, true);

        private static IntPtr FindWindow(Func<string, bool> titlePredicate, string className, bool visibleOnly)
        {
            var found = IntPtr.Zero;
            var cls = new StringBuilder(256);
            EnumWindows((hWnd, lParam) =>
            {
                if (visibleOnly && !IsWindowVisible(hWnd))
                    return true;
                if (className != null && (GetClassName(hWnd, cls, cls.Capacity) == 0 || cls.ToString() != className))
                    return true;
                var length = GetWindowTextLength(hWnd);
                if (length == 0)
                    return true;
                var title = new StringBuilder(length + 1);
                GetWindowText(hWnd, title, title.Capacity);
                if (!titlePredicate(title.ToString()))
                    return true;
                found = hWnd;
                return false;
            }, IntPtr.Zero);
            return found;
        }
    }
}
