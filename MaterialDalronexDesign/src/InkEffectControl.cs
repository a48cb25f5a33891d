/*
 * Draws a touch-style ripple. On a left-button press it moves an ellipse to the pointer inside a
 * clipping border, then animates the ellipse's scale from 1 up to AnimationScale and its opacity
 * from 1 down to 0.5. On release it fades the opacity to 0. At initialization it builds the
 * border-and-ellipse tree and then attaches the press and release handlers to a named element, the
 * templated parent or the control itself. Both handlers share the ellipse and transforms created
 * there, and the handlers are attached only after those objects exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public class InkEffectControl : Decorator
    {
        /// <summary>
        /// Created at initialization: _scaleTransform grows the ellipse and _translateTransform
        /// moves it to the press point, in that order inside one group.
        /// </summary>
        private Ellipse _ellipse;
        private TranslateTransform _translateTransform;
        private ScaleTransform _scaleTransform;
        /// <summary>
        /// Holds the ellipse and clips it, so the grown ink is cut off at the control's bounds.
        /// </summary>
        private Border _rectangle = new Border();

        /// <summary>
        /// Checked on each press only, so turning it off stops new ripples but a release still
        /// fades any ripple already shown.
        /// </summary>
        public static readonly DependencyProperty EnableInkEffectProperty =
            DependencyProperty.Register("EnableInkEffect", typeof(bool), typeof(InkEffectControl), new PropertyMetadata(true));

        /// <summary>
        /// Resolved with FindName once at initialization, so changing it later has no effect.
        /// </summary>
        public static readonly DependencyProperty MouseEventsProviderNameProperty =
            DependencyProperty.Register("MouseEventsProviderName", typeof(string), typeof(InkEffectControl), new PropertyMetadata(null));

        /// <summary>
        /// Attached and inherited, so an ancestor can set it for a whole subtree. It is read once
        /// at initialization: when false, the visuals are built but no handler is attached.
        /// </summary>
        public static readonly DependencyProperty AllowInkEffectProperty =
            DependencyProperty.RegisterAttached("AllowInkEffect", typeof(bool), typeof(InkEffectControl), new FrameworkPropertyMetadata(true) { Inherits = true });

        public static readonly DependencyProperty InkBrushProperty =
            DependencyProperty.Register("InkBrush", typeof(Brush), typeof(InkEffectControl), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// A value below 0.01, such as the default 0, makes the press handler derive the size from
        /// the control's dimensions.
        /// </summary>
        public static readonly DependencyProperty InitialInkSizeProperty =
            DependencyProperty.Register("InitialInkSize", typeof(double), typeof(InkEffectControl), new PropertyMetadata(0d));

        /// <summary>
        /// Final scale factor of the ripple. A derived size is divided by it, so the ellipse
        /// reaches the intended extent only at full scale.
        /// </summary>
        public static readonly DependencyProperty AnimationScaleProperty =
            DependencyProperty.Register("AnimationScale", typeof(double), typeof(InkEffectControl), new PropertyMetadata(20d));

        /// <summary>
        /// Sets the length of both press animations; the release fade lasts 1.5 times as long.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty =
            DependencyProperty.Register("AnimationDurationMs", typeof(int), typeof(InkEffectControl), new PropertyMetadata(100));

        /// <summary>
        /// Used only when the size is derived and IsShownOnWholeControl is false: the full-scale
        /// diameter is about this fraction of the larger dimension.
        /// </summary>
        public static readonly DependencyProperty MaxInkSpaceRatioProperty =
            DependencyProperty.Register("MaxInkSpaceRatio", typeof(double), typeof(InkEffectControl), new PropertyMetadata(0.9));

        /// <summary>
        /// When true, the derived size lets the grown ellipse reach past every edge from the press
        /// point.
        /// </summary>
        public static readonly DependencyProperty IsShownOnWholeControlProperty =
            DependencyProperty.Register("IsShownOnWholeControl", typeof(bool), typeof(InkEffectControl), new PropertyMetadata(false));

        public bool EnableInkEffect
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EnableInkEffectProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(EnableInkEffectProperty, value); }
        }

        public string MouseEventsProviderName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (string)GetValue(MouseEventsProviderNameProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(MouseEventsProviderNameProperty, value); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetAllowInkEffect(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowInkEffectProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAllowInkEffect(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowInkEffectProperty, value);
        }

        public Brush InkBrush
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (Brush)GetValue(InkBrushProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(InkBrushProperty, value); }
        }

        public double InitialInkSize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (double)GetValue(InitialInkSizeProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(InitialInkSizeProperty, value); }
        }

        public double AnimationScale
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (double)GetValue(AnimationScaleProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(AnimationScaleProperty, value); }
        }

        public int AnimationDurationMs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (int)GetValue(AnimationDurationMsProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public double MaxInkSpaceRatio
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (double)GetValue(MaxInkSpaceRatioProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(MaxInkSpaceRatioProperty, value); }
        }

        public bool IsShownOnWholeControl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsShownOnWholeControlProperty); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetValue(IsShownOnWholeControlProperty, value); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnInitialized(EventArgs e)
        {
            // Runs after base initialization, so names and property values set in markup are
            // already available to FindName and to the property reads.
            base.OnInitialized(e);
            SetEventHandlers();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetEventHandlers()
        {
            // The overlay takes no hit tests unless it is its own event source, so presses reach the
            // controls beneath; mouse events come only from the handlers attached below.
            IsHitTestVisible = false;
            _ellipse = new Ellipse();
            // Stays invisible until the first press starts the opacity animation.
            _ellipse.Opacity = 0;
            // The brush is copied once, so later changes to InkBrush do not reach the ellipse.
            _ellipse.Fill = InkBrush;
            // Top-left alignment makes the translate values place the ellipse's top-left corner at
            // the pointer position.
            _ellipse.HorizontalAlignment = HorizontalAlignment.Left;
            _ellipse.VerticalAlignment = VerticalAlignment.Top;
            _scaleTransform = new ScaleTransform();
            _translateTransform = new TranslateTransform();
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(_scaleTransform);
            transformGroup.Children.Add(_translateTransform);
            _ellipse.RenderTransform = transformGroup;
            // Scaling is centered on the ellipse itself rather than its corner.
            _ellipse.RenderTransformOrigin = new Point(0.5, 0.5);
            // The transparent background makes the whole area hit-testable when the control is its
            // own event source.
            _rectangle.Background = Brushes.Transparent;
            _rectangle.ClipToBounds = true;
            // The border replaces whatever Child held before.
            Child = _rectangle;
            _rectangle.Child = _ellipse;

            if (!GetAllowInkEffect(this))
                return;

            // Event sources are tried in order: the named element, then the templated parent, then
            // this control.
            if (MouseEventsProviderName != null)
            {
                // A name missing from the namescope throws at initialization rather than failing
                // silently.
                UIElement mouseEventsProvider = FindName(MouseEventsProviderName) as UIElement;
                if (mouseEventsProvider == null)
                    throw new ArgumentException(String.Format("Can't find element with name \"{0}\"", MouseEventsProviderName));
                // Preview (tunneling) events arrive before the bubbling click, so a handled click
                // inside the provider still starts the ripple.
                mouseEventsProvider.PreviewMouseLeftButtonDown += OnMouseButtonDown;
                mouseEventsProvider.PreviewMouseLeftButtonUp += OnMouseButtonUp;
            }
            else if (TemplatedParent != null)
            {
                // A templated parent that is not a UIElement gets no handlers.
                if (TemplatedParent is UIElement)
                {
                    (TemplatedParent as UIElement).PreviewMouseLeftButtonDown += OnMouseButtonDown;
                    (TemplatedParent as UIElement).PreviewMouseLeftButtonUp += OnMouseButtonUp;
                }
            }
            else
            {
                // Standalone use must take hits itself, undoing the earlier setting.
                IsHitTestVisible = true;
                PreviewMouseLeftButtonDown += OnMouseButtonDown;
                PreviewMouseLeftButtonUp += OnMouseButtonUp;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseButtonDown(object sender, RoutedEventArgs e)
        {
            if (!EnableInkEffect)
                return;
            if (!(e.OriginalSource is UIElement))
                return;
            // The helper is given a Popup predicate and checked on the logical chain, then the
            // visual chain, from the source up to the sender. A match returns without showing ink.
            if (UIElementExtensions.ContainsLogicalParentUntil(e.OriginalSource as UIElement, sender as UIElement, x => x is Popup))
                return;
            if (UIElementExtensions.ContainsParentUntil(e.OriginalSource as UIElement, sender as UIElement, x => x is Popup))
                return;

            // Measured in this control's coordinates, which is the same space as the ellipse's
            // translate.
            Point position = Mouse.GetPosition(this);
            _translateTransform.X = position.X;
            _translateTransform.Y = position.Y;

            double size = InitialInkSize;
            if (size < 0.01)
            {
                if (IsShownOnWholeControl)
                {
                    // Half the larger side, plus the larger offset from center, plus a 10% margin,
                    // doubled and then divided by the scale. Example: a 200×100 control, a press
                    // at (20,50) and scale 20 give (100+80+20)×2/20 = 20, which grows to a
                    // 400-unit diameter.
                    size = (Math.Max(ActualHeight, ActualWidth) / 2
                            + Math.Max(Math.Abs(ActualHeight / 2 - position.Y), Math.Abs(ActualWidth / 2 - position.X))
                            + Math.Max(ActualHeight, ActualWidth) * 0.1) * 2 / AnimationScale;
                }
                else
                {
                    // Example: a 200×100 control with ratio 0.9 and scale 20 gives
                    // round(200×0.9/20) = 9, which reaches 180 at full scale.
                    size = Math.Round(Math.Max(ActualHeight, ActualWidth) * MaxInkSpaceRatio / AnimationScale);
                }
            }

            // Each axis is clamped separately, so on a control only 10 high a size of 20 becomes a
            // 20×10 oval.
            _ellipse.Width = Math.Min(ActualWidth, size);
            _ellipse.Height = Math.Min(ActualHeight, size);

            // BeginAnimation replaces any running animation, so each press restarts the growth
            // from scale 1, and one animation instance drives both axes.
            var scaleAnimation = new DoubleAnimation(1, AnimationScale, TimeSpan.FromMilliseconds(AnimationDurationMs));
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);

            // With the default hold-end behavior, the opacity stays at 0.5 after growth until a
            // release fades it.
            var opacityAnimation = new DoubleAnimation(1, 0.5, TimeSpan.FromMilliseconds(AnimationDurationMs));
            _ellipse.BeginAnimation(OpacityProperty, opacityAnimation);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMouseButtonUp(object sender, RoutedEventArgs e)
        {
            // With no From, the fade starts at the current opacity, whether or not the press
            // animation has finished. The default 100 ms duration gives a 150 ms fade.
            var opacityAnimation = new DoubleAnimation
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(AnimationDurationMs * 1.5)
            };
            _ellipse.BeginAnimation(OpacityProperty, opacityAnimation);
        }
    }
}
