using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// The RECT structure defines the coordinates of the upper-left and lower-right corners of a rectangle.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        /// <summary>
        /// Field order matches the Win32 RECT layout, so the sequential layout lets this struct be
        /// passed directly to native calls.
        /// </summary>
        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left;

        public int Top;

        public int Right;

        public int Bottom;
    };

    /// <summary>
    /// The  POINT  structure defines the x- and y-coordinates of a point.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        /// <summary>
        /// Sequential X then Y, matching the Win32 POINT layout for interop.
        /// </summary>
        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X;

        public int Y;
    };
}
