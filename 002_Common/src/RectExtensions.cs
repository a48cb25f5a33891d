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
    }
}
