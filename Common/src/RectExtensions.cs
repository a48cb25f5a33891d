using System;
using System.Windows;

namespace Common
{
    public static class RectExtensions
    {
        /// <summary>
        /// The point of the rectangle closest to the given point: the point itself when inside, else
        /// clamped to the edges. For (0,0,100,50) and (120,-10) this gives (100,0).
        /// </summary>
        public static Point GetNearestPointTo(this Rect rect, Point point)
        {
            return new Point(Math.Min(Math.Max(point.X, rect.Left), rect.Right), Math.Min(Math.Max(point.Y, rect.Top), rect.Bottom));
        }

        public static Point Center(this Rect rect)
        {
            return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        }

        /// <summary>
        /// The rectangle shrunk by margin on every side.
        /// </summary>
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            return new Rect(rect.Left + margin, rect.Top + margin, Math.Max(0, rect.Width - 2 * margin), Math.Max(0, rect.Height - 2 * margin));
        }

        /// <summary>
        /// The rectangle with its top edge moved up by dy (down for a negative dy), bottom kept.
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double dy)
        {
            return new Rect(rect.Left, rect.Top - dy, rect.Width, Math.Max(0, rect.Height + dy));
        }
    }
}
