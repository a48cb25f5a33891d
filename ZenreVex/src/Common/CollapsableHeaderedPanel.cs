/*
 * A WPF headered content control narrows itself to the width of its arrow part and fades its
 * content out when collapsed, then widens back to MaxWidth and fades the content in when expanded.
 * OnApplyTemplate finds the PART_Content and PART_DownArrow template parts. The Loaded handler
 * then applies the starting width, opacity and arrow angle without animation. Later changes to
 * IsCollapsed go through OnIsCollapsedChanged to AnimateCollapsing, whose completion callbacks set
 * the final sizes and start the arrow rotation through RotateAnimateTo. Only the LeftToRight and
 * RightToLeft directions are animated, and GetRotationToAngle throws for any other direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.Common
{
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        /// <summary>
        /// Each change runs OnIsCollapsedChanged. The default of false means the panel starts
        /// expanded.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(CollapsableHeaderedPanel),
            new PropertyMetadata(false, OnIsCollapsedChanged));

        /// <summary>
        /// Only LeftToRight and RightToLeft are handled by the animation and rotation code. The
        /// default is RightToLeft.
        /// </summary>
        public static readonly DependencyProperty CollapsingDirectionProperty =
            DependencyProperty.Register("CollapsingDirection", typeof(CollapsingDirections), typeof(CollapsableHeaderedPanel),
            new PropertyMetadata(CollapsingDirections.RightToLeft));

        /// <summary>
        /// In milliseconds. The width, opacity and arrow rotation animations all share this one
        /// duration.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty =
            DependencyProperty.Register("AnimationDurationMs", typeof(int), typeof(CollapsableHeaderedPanel),
            new PropertyMetadata(300));

        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty = DependencyProperty.Register
            ("SwitchIsCollapsedCommand", typeof(ICommand), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("HeaderHeight",
            typeof(double), typeof(CollapsableHeaderedPanel), new PropertyMetadata(Double.NaN));

        public static readonly DependencyProperty IsCollapseDialogVisibleProperty = DependencyProperty.Register(
            nameof(IsCollapseDialogVisible), typeof(bool), typeof(CollapsableHeaderedPanel),
            new PropertyMetadata(true));


        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        public CollapsingDirections CollapsingDirection
        {
            get { return (CollapsingDirections)GetValue(CollapsingDirectionProperty); }
            set { SetValue(CollapsingDirectionProperty, value); }
        }

        public int AnimationDurationMs
        {
            get { return (int)GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public ICommand SwitchIsCollapsedCommand
        {
            get { return (ICommand)GetValue(SwitchIsCollapsedCommandProperty); }
            set { SetValue(SwitchIsCollapsedCommandProperty, value); }
        }

        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public bool IsCollapseDialogVisible
        {
            get { return (bool)GetValue(IsCollapseDialogVisibleProperty); }
            set { SetValue(IsCollapseDialogVisibleProperty, value); }
        }
        /// <summary>
        /// These are filled from the template in OnApplyTemplate and used directly by the code
        /// below, so the template must supply both parts as FrameworkElements.
        /// </summary>
        private FrameworkElement contentElement;
        private FrameworkElement downArrowElement;
        /// <summary>
        /// Created in the Loaded handler. RotateAnimateTo animates its Angle, so rotation works
        /// only after Loaded has run.
        /// </summary>
        private RotateTransform downArrowRotation;

        private const string partDownArrow = "PART_DownArrow";
        private const string partContent = "PART_Content";


        /// <summary>
        /// Changes made before the control has loaded are not animated, because the Loaded handler
        /// applies the current IsCollapsed state directly.
        /// </summary>
        private static void OnIsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as CollapsableHeaderedPanel;
            if (panel != null && panel.IsLoaded)
            {
                panel.AnimateCollapsing((bool)e.NewValue);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            contentElement = GetTemplateChild(partContent) as FrameworkElement;
            downArrowElement = this.GetTemplateChild(partDownArrow) as FrameworkElement;
            // Initial sizing waits for Loaded because the arrow's ActualWidth and ActualHeight are
            // only measured after layout.
            this.Loaded += CollapsableHeaderPanel_Loaded;
        }

        private void CollapsableHeaderPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The rotation pivots on the arrow's centre. For example, a 20 by 20 arrow turns about
            // the point (10, 10).
            downArrowRotation = new RotateTransform(GetRotationToAngle(IsCollapsed), downArrowElement.ActualWidth / 2,
    downArrowElement.ActualHeight / 2);
            downArrowElement.RenderTransform = downArrowRotation;
            if (IsCollapsed)
            {
                contentElement.Opacity = 0;
                // When collapsed, the panel keeps only the arrow's width visible and the content
                // stays fully transparent.
                Width = downArrowElement.ActualWidth;
                return;
            }
            Width = MaxWidth;
        }

        public void AnimateCollapsing(bool shouldBecomeCollapsed)
        {
            if (shouldBecomeCollapsed)
            {
                if (CollapsingDirection != CollapsingDirections.LeftToRight &&
                    CollapsingDirection != CollapsingDirections.RightToLeft)
                {
                    return;
                }

                // The content width is pinned to its current actual width, so the content does not
                // reflow while the panel narrows around it.
                contentElement.Width = contentElement.ActualWidth;

                Action animationCompletedCallback = () =>
                {
                    RotateAnimateTo(true);
                    // The width reached at the end of the animation is stored as the local Width
                    // value.
                    Width = ActualWidth;
                    contentElement.Visibility = Visibility.Collapsed;
                };

                // The width animates from its current value to the arrow width plus 2. For
                // example, a 400 wide panel with a 20 wide arrow ends at 22.
                this.AnimateDouble(WidthProperty, this.ActualWidth,
                    downArrowElement.ActualWidth + 2, AnimationDurationMs, animationCompletedCallback, new ExponentialEase()
                    {
                        EasingMode = EasingMode.EaseInOut
                    });

                contentElement.AnimateOpacity(0, AnimationDurationMs, new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseIn
                });
            }
            else
            {
                // The content is made visible before it fades in and is laid out at full MaxWidth
                // while the panel grows, so it does not reflow during the animation.
                contentElement.Visibility = Visibility.Visible;
                this.contentElement.Width = MaxWidth;

                if (CollapsingDirection == CollapsingDirections.LeftToRight ||
                            (CollapsingDirection == CollapsingDirections.RightToLeft))
                {
                    // MaxWidth is captured when the animation starts and written back in the
                    // callback as both MaxWidth and Width.
                    double maxWidthBuf = this.MaxWidth;
                    Action animationCompletedCallback = () =>
                    {
                        RotateAnimateTo(false);
                        MaxWidth = maxWidthBuf;
                        Width = maxWidthBuf;
                        // Setting NaN releases the pinned content width so the content sizes
                        // automatically again.
                        contentElement.Width = double.NaN;
                    };

                    // FillBehavior.Stop drops the animated value when the animation ends, so the
                    // callback's Width assignment is what holds the expanded size.
                    this.AnimateDouble(WidthProperty, this.ActualWidth,
                        this.MaxWidth, AnimationDurationMs, animationCompletedCallback, new ExponentialEase()
                        {
                            EasingMode = EasingMode.EaseInOut
                        }, FillBehavior.Stop);

                    contentElement.AnimateOpacity(1, AnimationDurationMs, new ExponentialEase()
                    {
                        EasingMode = EasingMode.EaseOut
                    });
                }
            }
        }

        /// <summary>
        /// For LeftToRight the angle is 90 when collapsed and 270 when expanded, and RightToLeft
        /// swaps them. Either way, the arrow turns 180 degrees between the two states.
        /// </summary>
        private double GetRotationToAngle(bool isCollapsed)
        {
            if (CollapsingDirection == CollapsingDirections.LeftToRight)
            {
                switch (isCollapsed)
                {
                    case true:
                        return 90;
                    case false:
                        return 270;
                }
            }
            else if (this.CollapsingDirection == CollapsingDirections.RightToLeft)
            {
                switch (isCollapsed)
                {
                    case true:
                        return 270;
                    case false:
                        return 90;
                }
            }

            throw new NotSupportedException();
        }

        private void RotateAnimateTo(bool shouldBecomeCollapsed)
        {
            // Only a To value is given, so the rotation starts from the current angle and runs for
            // the same duration as the width animation.
            var animation = new DoubleAnimation(GetRotationToAngle(shouldBecomeCollapsed), TimeSpan.FromMilliseconds(AnimationDurationMs))
            {
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            // Starting a new animation on Angle replaces any rotation animation that is still
            // running.
            downArrowRotation.BeginAnimation(RotateTransform.AngleProperty, animation);
        }
    }
}
