using System;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// A closed interval [Left, Right] of doubles; Right may be positive infinity.
    /// </summary>
    [ProtoContract]
    public class Range
    {
        [ProtoMember(1, IsRequired = true)]
        public double Left;
        [ProtoMember(2, IsRequired = true)]
        public double Right;

        public Range()
        {
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        /// <summary>
        /// One shared 0 - inf range, for comparisons (not to be changed).
        /// </summary>
        public static readonly Range ZeroToInfInstance = ZeroToInf;

        public static Range ZeroTo100 => new Range(0, 100);

        public bool IsZeroToInf => Left == 0 && double.IsPositiveInfinity(Right);

        public bool IsFrom2To10 => Left == 2 && Right == 10;

        public bool Contains(double x) => Contains(x, 0);

        public bool Contains(double x, double eps)
        {
            return x >= Left - eps && x <= Right + eps;
        }

        public bool Contains(Range other)
        {
            return other.Left >= Left && other.Right <= Right;
        }

        public bool Overlaps(Range other) => Overlaps(other, 0);

        public bool Overlaps(Range other, double eps)
        {
            return Left <= other.Right + eps && other.Left <= Right + eps;
        }

        /// <summary>
        /// Whether other covers this range, each bound with a tolerance of eps.
        /// </summary>
        public bool IsOverlappedBy(Range other, double eps)
        {
            return Left >= other.Left - eps && Right <= other.Right + eps;
        }

        public bool Intersect(Range other, double eps)
        {
            return Overlaps(other, eps);
        }

        public Range Divide(double divisor)
        {
            return new Range(Left / divisor, Right / divisor);
        }

        public Range Clone()
        {
            return new Range(Left, Right);
        }

        public string GetDescription(string title, int digits)
        {
            return $"{title}: {Math.Round(Left, digits)} - {(double.IsPositiveInfinity(Right) ? "inf" : Math.Round(Right, digits).ToString())}";
        }

        /// <summary>
        /// "left - right" with both bounds rounded to 2 digits, "inf" for an infinite right bound.
        /// </summary>
        public string ToStringRounded() => ToString();

        public override bool Equals(object obj)
        {
            return obj is Range r && r.Left.Equals(Left) && r.Right.Equals(Right);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Left, Right);
        }

        public override string ToString()
        {
            return GetDescription(null, 2).Substring(2);
        }
    }
}
