using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public partial class InkAdorner
    {
        /// <summary>
        /// Builds a circle of initialSize filled with brush, scaled about its centre and, when
        /// followMouseClick is set, centred on the press point; otherwise it stays in the middle. The
        /// circle sits in a clipping border masked by ellipsoidOpacityBrush when that is not null.
        /// </summary>
        public InkAdorner(UIElement adornedElement, Brush brush, int animDurationMs, double initialSize, double animScaling,
            Brush ellipsoidOpacityBrush, bool followMouseClick) : base(adornedElement)
        {
            _adornedElement = adornedElement;
            _brush = brush;
            _animDurationMs = animDurationMs;
            _initialSize = initialSize;
            _animScaling = animScaling;
            _ellipsoidOpacityBrush = ellipsoidOpacityBrush;
            _followMouseClick = followMouseClick;

            // The ink must not take the release, or the element would never fade it out.
            IsHitTestVisible = false;
            _scaleTransform = new ScaleTransform();
            _translateTransform = new TranslateTransform();
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(_scaleTransform);
            transformGroup.Children.Add(_translateTransform);
            _circle = new Ellipse
            {
                Fill = _brush,
                Width = _initialSize,
                Height = _initialSize,
                Opacity = 0,
                RenderTransform = transformGroup,
                RenderTransformOrigin = new Point(0.5, 0.5)
            };
            if (_followMouseClick)
            {
                _circle.HorizontalAlignment = HorizontalAlignment.Left;
                _circle.VerticalAlignment = VerticalAlignment.Top;
                _circle.Margin = new Thickness(-_initialSize / 2, -_initialSize / 2, 0, 0);
            }

            _ourVisualChild = new Border { ClipToBounds = true, OpacityMask = _ellipsoidOpacityBrush, Child = _circle };
            AddVisualChild(_ourVisualChild);
            Loaded += OnLoaded;
        }
    }
}
