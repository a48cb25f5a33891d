/*
 * Holds four double offsets for position and size, which are scaled as a unit and tested against a
 * threshold.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  public partial class DeltaSize
  {
    public double X;

    public double Y;

    public double Width;

    public double Height;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DeltaSize GetMultiplied(double multiplier)
    {
      // Returns a new instance and leaves the original unchanged.
      return new DeltaSize(this.X * multiplier, this.Y * multiplier, this.Width * multiplier, this.Height * multiplier);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      return string.Format("{0},{1}; {2},{3}", this.X, this.Y, this.Width, this.Height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsBiggerThan(double delta)
    {
      // True when any of the four values reaches delta in magnitude; for example, an X of -0.7
      // with a delta of 0.5 is enough.
      if (Math.Abs(this.X) >= delta || Math.Abs(this.Y) >= delta || Math.Abs(this.Width) >= delta)
        return true;
      return Math.Abs(this.Height) >= delta;
    }
  }
}
