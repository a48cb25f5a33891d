using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public static class ResizingHelper
    {
        /// <summary>
        /// The change of bounds when a resize thumb on the given sides moves by shiftX, shiftY: a
        /// left or top thumb moves that edge (position and size change), a right or bottom thumb
        /// changes only the size, a centred thumb leaves that axis alone.
        /// </summary>
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlignment)
        {
            double x = 0, width = 0, y = 0, height = 0;
            if (thumbHorizontalAlignment == HorizontalAlignment.Left)
            {
                x = shiftX;
                width = -shiftX;
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right)
                width = shiftX;
            if (thumbVerticalAlignment == VerticalAlignment.Top)
            {
                y = shiftY;
                height = -shiftY;
            }
            else if (thumbVerticalAlignment == VerticalAlignment.Bottom)
                height = shiftY;
            return new DeltaSize(x, y, width, height);
        }
    }
}
