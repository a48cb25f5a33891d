using System;
using System.Windows;

namespace ZenreVex.Common
{
    public static class RectExtensions
    {
        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        /// <summary>
        /// The rectangle with position and size rounded to whole units (a NaN size stays NaN).
        /// </summary>
        public static Rect Rounded(this Rect rect)
        {
            return new Rect(Math.Round(rect.X), Math.Round(rect.Y), Math.Round(rect.Width), Math.Round(rect.Height));
        }

        /// <summary>
        /// Whether other contains the whole rectangle.
        /// </summary>
        public static bool IsCoveredBy(this Rect rect, Rect other)
        {
            return other.Contains(rect);
        }

        /// <summary>
        /// Whether the two rectangles share some area (touching edges do not count).
        /// </summary>
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            return rect.Left < other.Right && other.Left < rect.Right && rect.Top < other.Bottom && other.Top < rect.Bottom;
        }
    }
}
