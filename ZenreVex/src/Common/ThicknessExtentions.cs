using System.Windows;

namespace ZenreVex.Common
{
    public static class ThicknessExtentions
    {
        /// <summary>
        /// Adds each amount to its side, e.g. (1,2,3,4) shifted by (1,1,1,1) gives (2,3,4,5).
        /// </summary>
        public static Thickness Shift(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left + left, thickness.Top + top, thickness.Right + right, thickness.Bottom + bottom);
        }

        public static Thickness Shift(this Thickness thickness, Thickness delta)
        {
            return thickness.Shift(delta.Left, delta.Top, delta.Right, delta.Bottom);
        }

        /// <summary>
        /// Each side divided by its own divisor.
        /// </summary>
        public static Thickness Divide(this Thickness thickness, double left, double top, double right, double bottom)
        {
            // Double division does not throw on zero: 10/0 gives infinity and 0/0 gives NaN.
            return new Thickness(thickness.Left / left, thickness.Top / top, thickness.Right / right, thickness.Bottom / bottom);
        }

        /// <summary>
        /// Whether no side is negative.
        /// </summary>
        public static bool IsPositive(this Thickness thickness)
        {
            // A zero side counts as positive. A NaN side makes the result false, since every
            // comparison with NaN is false.
            return thickness.Left >= 0 && thickness.Top >= 0 && thickness.Right >= 0 && thickness.Bottom >= 0;
        }

        public static SerializableThickness ToSerializableThickness(this Thickness thickness)
        {
            return new SerializableThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }
    }
}
