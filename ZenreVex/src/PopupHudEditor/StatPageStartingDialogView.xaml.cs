/*
 * Runs the opening animation of a popup dialog that holds a caption, a close button and five add
 * buttons. When the popup loads, its contents are hidden and the root grid is squeezed to half
 * width and pushed down. The grid widens over 75 ms, then slides up over 150 ms. Only after that
 * do the close button and caption fade in, and the five buttons slide and fade in one after
 * another. The isAnimating flag is set at the start, and the open toggle is ignored while it is
 * set.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AnimationExtensions = Common.AnimationExtensions;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for StatPageStartingDialogView.xaml
    /// </summary>
    public partial class StatPageStartingDialogView : UserControl
    {
        /// <summary>
        /// Base for the buttons' slide-in offset: 150 * -0.4 gives a start 60 units left of their
        /// resting X.
        /// </summary>
        private const int popupMargin = 150;
        private const int tileMargin = 100;
        /// <summary>
        /// True from PopupLoaded until the last button finishes fading in, or until a step finds
        /// the popup closed.
        /// </summary>
        private bool isAnimating;
        private CreateTableCommandParameter createTableCommandParameter;

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get { return createTableCommandParameter; }
            set { createTableCommandParameter = value; }
        }

        private void AddButtonLoaded(object sender, EventArgs e)
        {
            // Hides the controls as soon as the button loads, so nothing shows before the opening
            // animation runs.
            setButtonOpacity(0);
        }

        /// <summary>
        /// Reset opacity for buttons.
        /// </summary>
        private void setButtonOpacity(int opacity)
        {
            // Popup is included here, so a caller that needs the popup visible must reset its
            // opacity afterwards, as PopupLoaded does.
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;
            ButtonAddTable.Opacity = opacity;
            ButtonAddTabs.Opacity = opacity;
            ButtonAddPreflopDiagram.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddNotes.Opacity = opacity;
            Popup.Opacity = opacity;
        }

        private void PopupLoaded(object sender, EventArgs e)
        {
            TranslateTransform tMove = default(TranslateTransform);

            isAnimating = true;

            setButtonOpacity(0);
            // The popup itself must be visible for the grid animation to be seen; only its
            // contents stay hidden.
            Popup.Opacity = 1;

            // Starts the grid almost a full border height lower, with 20 units still showing, so
            // the later slide to Y = 0 raises it into place.
            tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);

            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(tMove);

            // Half width around the grid's horizontal centre, so the widening grows outward from
            // the middle.
            ScaleTransform sTransform = new ScaleTransform(0.5, 1)
            {
                CenterX = RootGrid.ActualWidth / 2
            };

            transformGroup.Children.Add(sTransform);
            RootGrid.RenderTransform = transformGroup;

            DoubleAnimation scaleXAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(75))
            {
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                },
            };

            scaleXAnimation.Completed += (s2, e2) =>
            {
                // If the popup was closed during the widening, the sequence stops here and the
                // flag is released so the dialog can be toggled again.
                if (Popup.IsOpen)
                {
                    DoubleAnimation slideUpAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(150))
                    {
                        EasingFunction = new ExponentialEase
                        {
                            EasingMode = EasingMode.EaseInOut
                        },
                    };

                    // OnSlideUpCompleted is the follow-up step after the slide. It starts the
                    // button animations.
                    slideUpAnimation.Completed += OnSlideUpCompleted;

                    tMove.BeginAnimation(TranslateTransform.YProperty, slideUpAnimation);
                }

                else
                {
                    isAnimating = false;
                }
            };

            sTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleXAnimation);
        }

        /// <summary>
        /// Animate opening of the dialog.
        /// </summary>
        private DoubleAnimation AnimateButton(UIElement el, int durationMs, int beginMs)
        {
            TranslateTransform translateTransform = new TranslateTransform();
            el.RenderTransform = translateTransform;

            // Slides on X from -60 to 0, starting after beginMs, so each button arrives from the
            // left.
            DoubleAnimation dAnimation = new DoubleAnimation(popupMargin * -0.4, 0, TimeSpan.FromMilliseconds(durationMs));
            dAnimation.BeginTime = TimeSpan.FromMilliseconds(beginMs);
            dAnimation.EasingFunction = new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut,
            };

            translateTransform.BeginAnimation(TranslateTransform.XProperty, dAnimation);

            // FillBehavior.Stop drops the animated value when the animation finishes, so the
            // Completed handler sets the resting opacity itself: 1 if the popup is still open, 0
            // if it was closed meanwhile.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(durationMs), FillBehavior.Stop);
            opacityAnimation.Completed += (s, e) =>
            {
                el.Opacity = Popup.IsOpen ? 1 : 0;
            };

            opacityAnimation.BeginTime = TimeSpan.FromMilliseconds(beginMs);
            dAnimation.EasingFunction = new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut,
            };

            el.BeginAnimation(Button.OpacityProperty, opacityAnimation);

            return opacityAnimation;
        }

        private void OpenDialog(object sender, RoutedEventArgs e)
        {
            // The toggle is skipped mid-animation, so a click during opening neither closes nor
            // reopens the popup.
            if (!isAnimating)
                Popup.IsOpen = !Popup.IsOpen;
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public StatPageStartingDialogView()
        {
            InitializeComponent();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void OnSlideUpCompleted(object sender, EventArgs e)
        {
            // Button appearance animations.
            if (Popup.IsOpen)
            {

                AnimationExtensions.AnimateOpacity(
                    CloseButton,
                    1,
                    75,
                    new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior.Stop,
                    () => { CloseButton.Opacity = Popup.IsOpen ? 1 : 0; });

                AnimationExtensions.AnimateOpacity(
                    CreateTextBlock,
                    1,
                    75,
                    new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior.Stop,
                    () => { CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0; });


                // Each button begins 100 ms after the previous one and runs 150 ms, so the last
                // fade ends 625 ms after this method starts.
                AnimateButton(ButtonAddTable, 150, 75);
                AnimateButton(ButtonAddTabs, 150, 175);
                AnimateButton(ButtonAddPreflopDiagram, 150, 275);
                AnimateButton(ButtonAddHands, 150, 375);
                var notesOpacityAnimation = AnimateButton(ButtonAddNotes, 150, 475);

                // Notes starts last and every button has the same duration, so its completion
                // marks the end of the whole sequence.
                notesOpacityAnimation.Completed += (s2, e2) =>
                {
                    isAnimating = false;
                };
                ButtonAddNotes.BeginAnimation(Button.OpacityProperty, notesOpacityAnimation);

            }
            else
            {
                isAnimating = false;
            }
        }
    }
}
