using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// A spinning three-quarter ring in the foreground brush, shown while IsActive.
    /// </summary>
    public class ProgressRing : ContentControl
    {
        private readonly RotateTransform _rotation = new RotateTransform();

        public ProgressRing()
        {
            // The arc runs from the top (12,2) to the left (2,12) of a radius-10 circle centred at
            // (12,12), the long way round, which is three quarters. Uniform stretch scales it to
            // the control.
            var arc = new Path
            {
                Data = Geometry.Parse("M 12,2 A 10,10 0 1 1 2,12"),
                StrokeThickness = 2.5,
                Stretch = Stretch.Uniform,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = _rotation
            };
            // The stroke is bound to Foreground, so later colour changes reach the ring.
            arc.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding(nameof(Foreground)) { Source = this });
            Content = arc;
            Visibility = Visibility.Collapsed;
        }

        public bool IsActive
        {
            // Visibility is the only state. Setting Visibility directly changes IsActive but
            // leaves the animation as it was.
            get => Visibility == Visibility.Visible;
            set
            {
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                // True starts a fresh one-second full turn repeated forever. Passing null removes
                // the running animation.
                _rotation.BeginAnimation(RotateTransform.AngleProperty, value
                    ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                    : null);
            }
        }
    }
}
