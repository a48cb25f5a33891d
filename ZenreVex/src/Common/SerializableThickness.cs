/*
 * Serializable copy of a WPF Thickness: it stores four edge widths under protobuf tags 1 to 4,
 * converts them to a Thickness for layout, and tests whether all of them are zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
  [Serializable]
  [ProtoContract]
  public partial class SerializableThickness
  {
    [ProtoMember(1)]
    public double Left;

    [ProtoMember(2)]
    public double Top;

    [ProtoMember(3)]
    public double Right;

    [ProtoMember(4)]
    public double Bottom;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableThickness()
    {
    }

    /// <summary>
    /// Uses the same value for all four edges.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableThickness(double edge)
      : this(edge, edge, edge, edge)
    {
    }

    /// <summary>
    /// Returns the largest edge; edges 1,4,2,0 give 4.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public double MaxEdgeValue()
    {
      return Math.Max(Math.Max(this.Left, this.Top), Math.Max(this.Right, this.Bottom));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Thickness ToThickness()
    {
      return new Thickness(this.Left, this.Top, this.Right, this.Bottom);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsDefault()
    {
            // True only when every edge is exactly zero, as after the parameterless constructor.
            if (this.Left != 0.0 || this.Top != 0.0 || this.Right != 0.0)
                return false;
            return this.Bottom == 0.0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      // Prints left, top, right and bottom separated by commas, such as 1,4,2,0, using the current
      // culture's number format.
      return string.Format("{0},{1},{2},{3}", this.Left, this.Top, this.Right, this.Bottom);
    }
  }
}
