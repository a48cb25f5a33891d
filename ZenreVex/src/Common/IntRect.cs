/*
 * Stores an integer rectangle as a mutable struct and derives its right and bottom edges from its
 * position and size.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  /// <summary>
  /// As a value type, a copy returned from a property or a collection changes separately from the
  /// original.
  /// </summary>
  public struct IntRect
  {
    private int _x;
    private int _y;
    private int _width;
    private int _height;

    public int X
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _x = value; }
    }

    public int Y
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _y = value; }
    }

    public int Width
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _width; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _width = value; }
    }

    public int Height
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _height; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _height = value; }
    }

    /// <summary>
    /// Computed on every read, so it follows later changes to X or Width: X 10 and Width 30 give
    /// 40.
    /// </summary>
    public int Right
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x + _width; }
    }

    public int Bottom
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y + _height; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IntRect(int x, int y, int width, int height)
    {
      // Sets all four fields, because a struct constructor must assign every field before it
      // returns.
      this._x = x;
      this._y = y;
      this._width = width;
      this._height = height;
    }
  }
}
