/*
 * Shows an ink circle over an adorned element and removes it again. ShowwithAnimation optionally
 * moves the circle to the pointer, then grows it from scale 1 to _animScaling while fading the
 * circle in, both over _animDurationMs. HideWithAnimationAndRemove fades the whole adorner out and
 * takes it off its adorner layer once that fade completes. _ourVisualChild is the single visual
 * WPF sees, and ArrangeOverride sizes both it and _circle to the adorner's full size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public partial class InkAdorner : Adorner
    {
        private readonly UIElement _adornedElement;
        private readonly Brush _brush;
        private readonly int _animDurationMs;
        private readonly double _initialSize;
        private readonly double _animScaling;
        private Border _ourVisualChild;
        private readonly Brush _ellipsoidOpacityBrush;
        private readonly bool _followMouseClick;
        private Ellipse _circle;
        private ScaleTransform _scaleTransform;
        private TranslateTransform _translateTransform;

        public void ShowwithAnimation()
        {
            if (_followMouseClick)
            {
                // The position is taken relative to the adorner itself and written into the
                // translate transform, so the circle is offset to the press point rather than the
                // element's origin.
                var mouseCoord = Mouse.GetPosition(this);
                _translateTransform.X = mouseCoord.X;
                _translateTransform.Y = mouseCoord.Y;
            }

            // One animation object drives both ScaleX and ScaleY so the circle grows evenly; with
            // InkEffect's defaults of 20 and 200 ms it grows from 1x to 20x in 200 ms.
            var scaleAnimation = new DoubleAnimation(1, _animScaling, new Duration(TimeSpan.FromMilliseconds(_animDurationMs)));
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);
            var opacityAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(_animDurationMs)));
            _circle.BeginAnimation(OpacityProperty, opacityAnimation);
        }

        public DoubleAnimation HideWithAnimationAndRemove(int animDurationMs)
        {
            // This fade targets the adorner's own Opacity, not _circle, so everything it draws
            // fades together; callers get the animation back and can hook it further.
            var fadeAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(animDurationMs)));
            fadeAnimation.Completed += delegate
            {
                RemoveFromAdorderLayer();
            };
            BeginAnimation(OpacityProperty, fadeAnimation);
            return fadeAnimation;
        }

        public void RemoveFromAdorderLayer()
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(_adornedElement);
            // A null layer, such as for an element no longer in an adorner-bearing tree, leaves
            // nothing to remove.
            if (adornerLayer != null)
            {
                adornerLayer.Remove(this);
            }
        }

        //only using one child for the save graphiccs layer
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        //returns the scaled layer
        protected override Visual GetVisualChild(int index)
        {
            // Index 0 is the only valid one, matching the count of 1 above.
            if (index != 0)
                throw new ArgumentOutOfRangeException();

            return _ourVisualChild;
        }

        //this is where WPF MagicHappens>! arrange is called automaticly!
        protected override Size ArrangeOverride(Size finalSize)
        {
            _ourVisualChild.Arrange(new Rect(new Point(0.0, 0.0), finalSize));
            // The circle gets the same rectangle as the child, so its scale and translate
            // transforms work within the full adorned area.
            _circle.Arrange(new Rect(new Point(0.0, 0.0), finalSize));
            return new Size(_ourVisualChild.ActualWidth, _ourVisualChild.ActualHeight);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ShowwithAnimation();
        }
    }
}
