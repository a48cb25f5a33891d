using System.Windows;

namespace Common
{
    public static class PointExtensions
    {
        public static Point Shift(this Point point, double dx, double dy)
        {
            // Point is a struct: a new point is returned and the original is unchanged.
            return new Point(point.X + dx, point.Y + dy);
        }

        public static Point Shift(this Point point, Point delta)
        {
            return point.Shift(delta.X, delta.Y);
        }
    }
}
