using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Converts between WPF device-independent units (1/96 inch) and physical pixels at the system DPI.
    /// </summary>
    public static class DpiPixelExtensions
    {
        private const int LOGPIXELSX = 88;
        private static double? _scale;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hDC, int index);

        /// <summary>
        /// Pixels per DPI unit, e.g. 1.25 at 120 DPI; read once, as the system DPI is fixed for the process.
        /// </summary>
        internal static double Scale
        {
            get
            {
                if (_scale == null)
                {
                    var dc = GetDC(IntPtr.Zero);
                    _scale = GetDeviceCaps(dc, LOGPIXELSX) / 96.0;
                    ReleaseDC(IntPtr.Zero, dc);
                }
                return _scale.Value;
            }
        }

        public static double FromDpiPixelsToPixels(this double value) => value * Scale;

        public static int FromDpiPixelsToPixels(this int value) => (int)Math.Round(value * Scale);

        /// <summary>
        /// Converts a rectangle in physical pixels to DPI units.
        /// </summary>
        public static Rect InDpiPixels(this Rect rect) => new Rect(rect.X / Scale, rect.Y / Scale, rect.Width / Scale, rect.Height / Scale);
    }
}
