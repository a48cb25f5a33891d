using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads and restores a window's Win32 placement (state, minimized, maximized and normal
    /// positions) as a comma-separated string.
    /// </summary>
    public static class WindowPlacement
    {
        /// <summary>
        /// Win32 show-command values as stored in WINDOWPLACEMENT.ShowCmd.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct WINDOWPLACEMENT
        {
            public int Length;
            public int Flags;
            public int ShowCmd;
            public POINT MinPosition;
            public POINT MaxPosition;
            public RECT NormalPosition;
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        public static string GetPlacement(IntPtr hwnd)
        {
            GetWindowPlacement(hwnd, out var p);
            // Nine integers in this order: show command, minimized X and Y, maximized X and Y,
            // normal left, top, right and bottom. SetPlacement reads them in the same order.
            return string.Join(",", p.ShowCmd, p.MinPosition.X, p.MinPosition.Y, p.MaxPosition.X, p.MaxPosition.Y,
                p.NormalPosition.Left, p.NormalPosition.Top, p.NormalPosition.Right, p.NormalPosition.Bottom);
        }

        /// <summary>
        /// Does nothing without a stored placement; a minimized window is restored as normal.
        /// </summary>
        public static void SetPlacement(IntPtr hwnd, string placement)
        {
            if (string.IsNullOrEmpty(placement))
                return;

            // A part that is not an integer throws FormatException. Fewer than nine parts throws
            // IndexOutOfRangeException.
            var v = placement.Split(',').Select(int.Parse).ToArray();
            var p = new WINDOWPLACEMENT
            {
                Length = Marshal.SizeOf<WINDOWPLACEMENT>(),
                ShowCmd = v[0] == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : v[0],
                MinPosition = new POINT(v[1], v[2]),
                MaxPosition = new POINT(v[3], v[4]),
                NormalPosition = new RECT(v[5], v[6], v[7], v[8])
            };
            SetWindowPlacement(hwnd, ref p);
        }
    }
}
