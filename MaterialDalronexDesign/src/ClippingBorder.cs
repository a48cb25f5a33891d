using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Border that clips its child to its rounded corners.
    /// </summary>
    public class ClippingBorder : Border
    {
        private readonly RectangleGeometry _clipRect = new RectangleGeometry();

        protected override void OnRender(DrawingContext dc)
        {
            // Re-rendered on each size or corner change, so the clip follows the child's size.
            if (Child != null)
            {
                _clipRect.RadiusX = _clipRect.RadiusY = Math.Max(0.0, CornerRadius.TopLeft - BorderThickness.Left / 2);
                _clipRect.Rect = new Rect(Child.RenderSize);
                Child.Clip = _clipRect;
            }
            base.OnRender(dc);
        }
    }
}
