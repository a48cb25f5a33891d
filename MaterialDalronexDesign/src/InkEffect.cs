/*
 * Attached properties that add an ink press effect to any FrameworkElement. Setting Enabled to
 * true subscribes the element's preview left-button down and up events, and setting it to false
 * unsubscribes them. On each press the element's current settings are read, a start size is worked
 * out, and a new InkAdorner is added to the element's adorner layer. On release the InkAdorner
 * found on the element is faded and removed. The static constructor registers every property and
 * its default before any accessor can run.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MaterialDalronexDesign.Extensions;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Holds only static members and is used through its attached properties, for example from
    /// XAML.
    /// </summary>
    public class InkEffect
    {
        //use extended property
        public static readonly DependencyProperty EnabledProperty;

        public static readonly DependencyProperty InkBrushProperty;
        /// <summary>
        /// A value of 0, the default, means the start size is derived from the element's size,
        /// MaxInkSpaceRatio and AnimationScale at press time.
        /// </summary>
        public static readonly DependencyProperty InialInkSizeProperty;
        public static readonly DependencyProperty AnimationScaleProperty;
        public static readonly DependencyProperty AnimationDurationMsProperty;
        public static readonly DependencyProperty MaxInkSpaceRatioProperty;
        public static readonly DependencyProperty EllipsoidOpacityProperty;
        public static readonly DependencyProperty FollowMouseClickProperty;

        /// <summary>
        /// The value-type getters unbox to the type registered in the static constructor; the
        /// registered defaults keep them from ever reading null.
        /// </summary>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static Brush GetInkBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(InkBrushProperty);
        }

        public static void SetInkBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(InkBrushProperty, value);
        }

        public static int GetInialInkSize(DependencyObject obj)
        {
            return (int)obj.GetValue(InialInkSizeProperty);
        }

        public static void SetInialInkSize(DependencyObject obj, int value)
        {
            obj.SetValue(InialInkSizeProperty, value);
        }

        public static double GetAnimationScale(DependencyObject obj)
        {
            return (double)obj.GetValue(AnimationScaleProperty);
        }

        public static void SetAnimationScale(DependencyObject obj, double value)
        {
            obj.SetValue(AnimationScaleProperty, value);
        }

        public static int GetAnimationDurationMs(DependencyObject obj)
        {
            return (int)obj.GetValue(AnimationDurationMsProperty);
        }

        public static void SetAnimationDurationMs(DependencyObject obj, int value)
        {
            obj.SetValue(AnimationDurationMsProperty, value);
        }

        public static double GetMaxInkSpaceRatio(DependencyObject obj)
        {
            return (double)obj.GetValue(MaxInkSpaceRatioProperty);
        }

        public static void SetMaxInkSpaceRatio(DependencyObject obj, double value)
        {
            obj.SetValue(MaxInkSpaceRatioProperty, value);
        }

        public static bool GetEllipsoidOpacity(DependencyObject obj)
        {
            return (bool)obj.GetValue(EllipsoidOpacityProperty);
        }

        public static void SetEllipsoidOpacity(DependencyObject obj, bool value)
        {
            obj.SetValue(EllipsoidOpacityProperty, value);
        }

        public static bool GetFollowMouseClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(FollowMouseClickProperty);
        }

        public static void SetFollowMouseClick(DependencyObject obj, bool value)
        {
            obj.SetValue(FollowMouseClickProperty, value);
        }

        /// <summary>
        /// Elements that are not FrameworkElements are ignored. WPF calls this only when the
        /// effective value changes, so setting true twice does not subscribe the handlers twice.
        /// </summary>
        private static void OnInkEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = d as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // Preview events tunnel from the root down, so these handlers run before child
                // controls can handle and stop the bubbling button events.
                frameworkElement.PreviewMouseLeftButtonDown += OnInkMouseDown;
                frameworkElement.PreviewMouseLeftButtonUp += OnInkMouseUp;
            }
            else
            {
                frameworkElement.PreviewMouseLeftButtonDown -= OnInkMouseDown;
                frameworkElement.PreviewMouseLeftButtonUp -= OnInkMouseUp;
            }
        }

        private static void OnInkMouseDown(object s, MouseButtonEventArgs e1)
        {
            // The cast holds because OnInkEnabled attaches these handlers only to
            // FrameworkElements.
            var frameworkElement = (FrameworkElement)s;
            var d = frameworkElement;
            var initialSize = GetInialInkSize(d);
            var animationScale = GetAnimationScale(d);
            // For an auto size, the larger side times the ratio is divided by the scale so that
            // after growing the ink covers about that share. For example, 100x40 with 0.9 and 20
            // gives 90 / 20 = 4.5, which Math.Round takes to 4 (to even), growing to 80.
            if (initialSize == 0)
            {
                initialSize = (int)Math.Round((Math.Max(frameworkElement.ActualHeight, frameworkElement.ActualWidth) * GetMaxInkSpaceRatio(d)) / animationScale);
            }

            Brush brush;
            // With EllipsoidOpacity false, null is passed in place of the elliptical brush.
            if (!GetEllipsoidOpacity(d))
            {
                brush = null;
            }
            else
            {
                var drawingBrush = new DrawingBrush();
                // The ellipse is centred on the origin with radii of half the width and height, so
                // its extent equals the element's size, filled black.
                var geometryDrawing = new GeometryDrawing
                {
                    Brush = Brushes.Black,
                    Geometry = new EllipseGeometry(default(Point), frameworkElement.ActualWidth / 2.0,
                        frameworkElement.ActualHeight / 2.0)
                };
                drawingBrush.Drawing = geometryDrawing;
                brush = drawingBrush;
            }

            // Every press that finds an adorner layer adds a new adorner built from the
            // settings read at that moment, so later property changes affect only later presses.
            var adornerLayer = AdornerLayer.GetAdornerLayer(frameworkElement);
            // Elements with no adorner layer above them get no ink, and the press is otherwise
            // left alone.
            if (adornerLayer == null)
            {
                return;
            }

            adornerLayer.Add(new InkAdorner(frameworkElement,
                GetInkBrush(d), GetAnimationDurationMs(d), initialSize, animationScale, brush,
                GetFollowMouseClick(d)));
        }

        private static void OnInkMouseUp(object s, MouseButtonEventArgs e1)
        {
            var frameworkElement = (FrameworkElement)s;
            var d = frameworkElement;
            // Without an adorner layer no ink was added on press, so there is nothing to hide.
            if (AdornerLayer.GetAdornerLayer(frameworkElement) == null)
            {
                return;
            }

            var adorner = frameworkElement.GetAdorner<InkAdorner>();
            if (adorner != null)
            {
                // The fade uses the same AnimationDurationMs as the grow; removal from the layer
                // waits for the fade's Completed event.
                adorner.HideWithAnimationAndRemove(GetAnimationDurationMs(d));
            }
        }

        static InkEffect()
        {
            // Enabled is the only property with a change callback; all the others are read only
            // when a press happens, so changing them needs no re-subscription.
            EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool),
                typeof(InkEffect),
                new PropertyMetadata(false, OnInkEnabled));
            InkBrushProperty = DependencyProperty.RegisterAttached("InkBrush", typeof(Brush), typeof(InkEffect),
                new PropertyMetadata(Brushes.Black));
            InialInkSizeProperty = DependencyProperty.RegisterAttached("InialInkSize", typeof(int),
                typeof(InkEffect), new PropertyMetadata(0));
            AnimationScaleProperty = DependencyProperty.RegisterAttached("AnimationScale", typeof(double),
                typeof(InkEffect), new PropertyMetadata(20.0));
            AnimationDurationMsProperty = DependencyProperty.RegisterAttached("AnimationDurationMs",
                typeof(int), typeof(InkEffect), new PropertyMetadata(200));
            MaxInkSpaceRatioProperty = DependencyProperty.RegisterAttached("MaxInkSpaceRatio", typeof(double),
                typeof(InkEffect), new PropertyMetadata(0.9));
            EllipsoidOpacityProperty = DependencyProperty.RegisterAttached("EllipsoidOpacity", typeof(bool),
                typeof(InkEffect), new PropertyMetadata(false));
            // FollowMouseClick defaults to true, so the ink starts at the pointer unless it is
            // turned off.
            FollowMouseClickProperty = DependencyProperty.RegisterAttached("FollowMouseClick", typeof(bool),
                typeof(InkEffect), new PropertyMetadata(true));
        }
    }
}
