using System;

namespace Common
{
    public static class NumberExtensions
    {
        /// <summary>
        /// The value rounded to the digits (halves away from zero); null digits leave it as it is.
        /// </summary>
        public static double Rounded(this double value, int? digits)
        {
            return digits.HasValue ? Math.Round(value, digits.Value, MidpointRounding.AwayFromZero) : value;
        }

        /// <summary>
        /// True when min &lt;= value &lt;= max.
        /// </summary>
        public static bool IsInRange<T>(this T value, T min, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }

        public static bool IsAlmostEqual(this double value, double other, double eps = 0.0001)
        {
            return Math.Abs(value - other) <= eps;
        }

        public static bool IsAlmostZero(this double value, double eps = 0.0001)
        {
            return Math.Abs(value) <= eps;
        }

        public static double Abs(this double value)
        {
            return Math.Abs(value);
        }
    }
}
