/*
 * Animates one seat of a poker hand replayer: chips sliding between the seat centre, their resting
 * bet spot and the pot, cards fading on fold, a short action label over the nickname, and a
 * drop-shadow highlight for the active seat. The seat's view model raises events and this view
 * answers each one with an animation; the handlers are attached on Loaded or when a new view model
 * value arrives, and detached on Unloaded or before a replacement. Every chip movement goes
 * through AnimateTranslate, which gives the element a fresh TranslateTransform each time.
 * ShowChips places and redraws the chip stack whenever ChipsAmount or the seat geometry changes,
 * so completion callbacks that change amounts also redraw the chips.
 */
#region using

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

#endregion

namespace ZenreVex.Replayer
{
    public partial class ReplayerSeatView
    {
        /// <summary>
        /// Duration of every AnimateTranslate slide and of its opacity fade.
        /// </summary>
        public int ChipsAnimationDurationMs = 250;
        public int FoldAnimationDurationMs = 250;
        public int ActionAnimationDurationMs = 250;
        public int IsActiveAnimationDurationMs = 250;

        public int ChipsFromPotAtSdAnimDelayMs = 0;

        #region Properties

        /// <summary>
        /// How long the action label stays fully visible before it fades out again.
        /// </summary>
        public int LastActionShowDurationMs
        {
            get { return 200; }
        }

        public ReplayerSeatViewModel ViewModel { get; set; }

        public FrameworkElement ChipsView
        {
            get { return ChipsStackPanel; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplayerSeatView" /> class.
        /// </summary>
        public ReplayerSeatView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        #region ViewModel Events

        /// <summary>
        /// Chips start offset to the seat centre and slide to their resting spot at offset 0,0
        /// while fading in. With seat centre (100,200) and chips corner (150,180) the start offset
        /// is (-50,20).
        /// </summary>
        public void OnChipsAnimated()
        {
            var betCenter = ViewModel.SeatBounds.Center();
            var betFrom = betCenter - ViewModel.ChipsLeftBottomCorner;
            AnimateTranslate(ChipsView, betFrom.X, betFrom.Y, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null);
        }

        /// <summary>
        /// Reverse of OnChipsAnimated: the chips slide from rest to the seat centre while fading
        /// out, then the bet and chip amounts are cleared.
        /// </summary>
        public void OnChipsBackAnimated()
        {
            var betStart = ViewModel.SeatBounds.Center();
            var from = betStart - ViewModel.ChipsLeftBottomCorner;
            var frompotY = betStart.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ChipsView, 0, 0, from.X, frompotY, EasingMode.EaseIn, EasingMode.EaseIn, 0, SetBetAmountToZero);
        }


        /// <summary>
        /// Shows the absolute size of the delta in the ExtraChips overlay and slides it back to the
        /// seat centre while it fades out; the main stack is left untouched.
        /// </summary>
        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            ExtraChips.Opacity = 1;
            var from = ViewModel.SeatBounds.Center().X - ViewModel.ChipsLeftBottomCorner.X;
            var frompotY = ViewModel.SeatBounds.Center().Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ExtraChips, 0, 0, from, frompotY, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        /// <summary>
        /// Slides the delta chips from the seat centre to the resting spot. Opacity is not held
        /// (keepOpacity false), so the overlay's fade-in reverts once it ends.
        /// </summary>
        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));
            var deltaBetCenter = ViewModel.SeatBounds.Center();
            var from = deltaBetCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            var frompotY = deltaBetCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            
            AnimateTranslate(ExtraChips, from, frompotY, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1, () =>
            {
                if (ViewModel != null)
                {
                    ViewModel.BetAmount += deltaBetAmount.Rounded(2).Abs();
                    ViewModel.ChipsAmount += deltaChipsAmount.Abs();
                }
                if (ExtraChips != null)
                {
                    ExtraChips.Opacity = 0;
                }
            }, false);
        }

        /// <summary>
        /// Slides the bet to the pot while fading out. Both opacity and translation use
        /// FillBehavior.Stop, so the stack snaps back to rest; clearing ChipsAmount in
        /// SetBetAmountToZero empties it so nothing reappears there.
        /// </summary>
        public void OnChipsToPotAnimated(Point potCenter)
        {
            ReplayerSeatViewModel vm = ViewModel;
            if (vm == null) { return; }
            AnimateTranslate(ChipsView, 0, 0, potCenter.X - vm.ChipsLeftBottomCorner.X,
                             potCenter.Y - vm.ChipsLeftBottomCorner.Y, EasingMode.EaseInOut, EasingMode.EaseInOut, 0, SetBetAmountToZero, false, 0, FillBehavior.Stop);
        }

        /// <summary>
        /// Opacity is set to 0 first so the chips do not flash at rest before the slide from the
        /// pot back to their spot fades them in.
        /// </summary>
        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            ChipsView.Opacity = 0;
            Point leftBottomCorner = ViewModel.ChipsLeftBottomCorner;
            double toX = -leftBottomCorner.X + potCenterPoint.X;
            leftBottomCorner = ViewModel.ChipsLeftBottomCorner;
            double toY = -leftBottomCorner.Y + potCenterPoint.Y;
            AnimateTranslate(ChipsView, toX, toY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
        }

        /// <summary>
        /// Active seats animate the shadow to blur 15 and depth 5; inactive seats animate both back
        /// to 0.
        /// </summary>
        public void OnIsActiveAnimated()
        {
            if (ViewModel.IsActive)
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
            else
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
        }

        /// <summary>
        /// Slides chips from the pot start point to the winner's resting spot. Passing -1 as
        /// opacity skips the opacity animation, so the stack keeps its current opacity.
        /// </summary>
        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            Point potCenter = ViewModel.ParentHandViewModel.PotChipsStartPoint;
            double chipsTo = potCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            double chipsToY = potCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ChipsView, chipsTo, chipsToY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
        }

        /// <summary>
        /// Fades cards back in from 0 to 1 and holds the end value. Hidden cards need at least one
        /// card; visible cards only need a non-null list.
        /// </summary>
        public void OnFoldBackAnimated()
        {
            if (ViewModel != null && ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                HiddenCards.Opacity = 0;
                HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs, null, FillBehavior.HoldEnd);
            }

            if (ViewModel != null && ViewModel.VisibleCards != null)
            {
                VisibleCards.Opacity = 0;
                VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs, null, FillBehavior.HoldEnd);
            }
        }

        /// <summary>
        /// Completion callback of the hidden cards' fold fade: clears the flag that OnFoldAnimated
        /// set.
        /// </summary>
        void HideCards()
        {
            ViewModel.IsCardsHidden = false;
        }

        /// <summary>
        /// Completion callback of the visible cards' fold fade: clears IsCardsVisible that
        /// OnFoldAnimated set.
        /// </summary>
        void ShowCards()
        {
            ViewModel.IsCardsVisible = false;
        }

        /// <summary>
        /// Each non-empty card group gets its flag set to true, fades to 0 with FillBehavior.Stop
        /// (opacity returns to its base value afterwards), and its callback resets the flag to
        /// false.
        /// </summary>
        public void OnFoldAnimated()
        {
            if (ViewModel != null)
            {
                if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
                {
                    ViewModel.IsCardsHidden = true;
                    HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, HideCards);
                }
                if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
                {
                    ViewModel.IsCardsVisible = true;
                    VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, ShowCards);
                }
            }
        }

        /// <summary>
        /// Replaces the nickname with the upper-cased action label: 250 ms fade-in, 200 ms hold,
        /// 250 ms fade-out, about 700 ms with the default values.
        /// </summary>
        public void OnActionAnimated(ActionTypes actionType)
        {
            NicknameTextBlock.Opacity = 0;

            ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

            var opacityAnimation = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
            };

            // The fade-out only starts once the fade-in is done and only while the seat still has
            // a parent hand view model.
            opacityAnimation.Completed += (a, b) =>
            {
                var viewModel = ViewModel;
                ReplayerHandViewModel parentHandViewModel = viewModel == null ? null : viewModel.ParentHandViewModel;
                if (parentHandViewModel == null)
                    return;

                var lastActionOpacityAnimation = new DoubleAnimation
                {
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
                    BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs),
                };

                lastActionOpacityAnimation.Completed += (s, e) =>
                {
                    // A later action may replace this animation with a new fade-in; the nickname
                    // is restored only if the label really ended at zero opacity.
                    if (ActionTextBlock.Opacity.IsAlmostZero())
                    {
                        NicknameTextBlock.Opacity = 1;
                    }
                };

                ActionTextBlock.BeginAnimation(OpacityProperty, lastActionOpacityAnimation);
            };
            ActionTextBlock.BeginAnimation(OpacityProperty, opacityAnimation);
        }

        #endregion

        /// <summary>
        /// Shared slide helper. A negative opacityTo skips the fade; fading to zero eases in, any
        /// other target eases out, and keepOpacity picks HoldEnd or Stop for the fade. X and Y
        /// animate in parallel with the same duration and delay.
        /// </summary>
        public void AnimateTranslate(FrameworkElement view, double fromX, double fromY, double toX, double toY, EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted, bool keepOpacity = true, int delayMs = 0, FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            if (opacityTo >= 0)
            {
                view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs, new ExponentialEase { EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut }, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,null, delayMs);
            }
            var translateTransform = new TranslateTransform(fromX, fromY);
            // Assigning a new transform drops any translation left by a previous slide, so each
            // animation starts from fromX, fromY.
            view.RenderTransform = translateTransform;

            var translateXAnimation = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };
            var translateYAnimation = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            if (onCompleted != null)
            {
                // Only the X animation carries the callback; Y has the same duration and delay, so
                // both finish together after delayMs plus ChipsAnimationDurationMs.
                translateXAnimation.Completed += (s, e) => onCompleted();
            }

            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXAnimation);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, translateYAnimation);
        }

        #region Events

        private void ReplayerSeatViewRoot_Loaded(object sender, RoutedEventArgs e)
        {
            SubscribeToViewModel(ViewModel);
        }

        /// <summary>
        /// Splits the amount into chips from the profile's chip set, then groups them into heaps
        /// limited by MaxChipHeapsInBet and MaxChipsInHeap.
        /// </summary>
        public ChipsView CreateChipsView(double chipsAmount)
        {
            return new ChipsView
            {
                ChipWidth = ViewModel.ChipWidth,
                Chips = ChipHelper.GetChipHeaps(ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips), ViewModel.ReplayerProfile.MaxChipHeapsInBet,
                                                        ViewModel.ReplayerProfile.MaxChipsInHeap)
            };
        }

        /// <summary>
        /// Clearing ChipsAmount raises PropertyChanged, so ShowChips removes the stack's content.
        /// </summary>
        public void SetBetAmountToZero()
        {
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;

        }

        /// <summary>
        /// Puts the chips of ChipsAmount in front of the seat, their left bottom corner on ChipsLeftBottomCorner.
        /// </summary>
        private void ShowChips()
        {
            var bounds = ViewModel.SeatBounds;
            var corner = ViewModel.ChipsLeftBottomCorner;
            // Both panels are positioned relative to the seat bounds. With bounds Left 100, Bottom
            // 300 and corner (130,260), each gets Left 30 and Bottom 40.
            foreach (var chips in new UIElement[] { ChipsStackPanel, ExtraChips })
            {
                Canvas.SetLeft(chips, corner.X - bounds.Left);
                Canvas.SetBottom(chips, bounds.Bottom - corner.Y);
            }
            // Zero or negative amounts leave the stack empty.
            ChipsContent.Content = ViewModel.ChipsAmount > 0 ? CreateChipsView(ViewModel.ChipsAmount) : null;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Redraws only on the amount or on geometry that changes where the chips sit.
            if (e.PropertyName == nameof(ReplayerSeatViewModel.ChipsAmount) || e.PropertyName == nameof(ReplayerSeatViewModel.SeatBounds) || e.PropertyName == nameof(ReplayerSeatViewModel.ChipsLeftBottomCorner))
                ShowChips();
        }

      

        /// <summary>
        /// Detaches from the current view model when the view leaves the tree.
        /// </summary>
        private void ReplayerSeatViewRoot_Unloaded(object sender, RoutedEventArgs e)
        {
            OnChipsViewModelChanged(ViewModel);
        }
        #endregion

        #region Tools

        /// <summary>
        /// Removes all twelve handlers attached by SubscribeToViewModel. Removing a handler that is
        /// not attached does nothing, so this is safe to call on any view model.
        /// </summary>
        private void OnChipsViewModelChanged(ReplayerSeatViewModel oldSeatViewModel)
        {
            if (oldSeatViewModel != null)
            {
                oldSeatViewModel.ChipsAnimated -= OnChipsAnimated;
                oldSeatViewModel.ChipsToPotAnimated -= OnChipsToPotAnimated;
                oldSeatViewModel.ChipsBackAnimated -= OnChipsBackAnimated;
                oldSeatViewModel.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
                oldSeatViewModel.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
                oldSeatViewModel.ActionAnimated -= OnActionAnimated;
                oldSeatViewModel.FoldAnimated -= OnFoldAnimated;
                oldSeatViewModel.FoldBackAnimated -= OnFoldBackAnimated;
                oldSeatViewModel.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
                oldSeatViewModel.IsActiveAnimated -= OnIsActiveAnimated;
                oldSeatViewModel.ExtraChipsAnimated -= OnExtraChipsAnimated;
                oldSeatViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

        }

        private void SubscribeToViewModel(ReplayerSeatViewModel seatViewModel)
        {
            if (seatViewModel == null) { return; }

            // Detaching first means a second Loaded or a repeated value cannot attach each handler
            // twice and run each animation twice.
            OnChipsViewModelChanged(seatViewModel);
            seatViewModel.ChipsAnimated += OnChipsAnimated;
            seatViewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            seatViewModel.ChipsBackAnimated += OnChipsBackAnimated;
            seatViewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            seatViewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
            seatViewModel.ActionAnimated += OnActionAnimated;
            seatViewModel.FoldAnimated += OnFoldAnimated;
            seatViewModel.FoldBackAnimated += OnFoldBackAnimated;
            seatViewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            seatViewModel.IsActiveAnimated += OnIsActiveAnimated;
            seatViewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
            seatViewModel.PropertyChanged += OnViewModelPropertyChanged;
            // Draws the current chips at once, since no property change has fired yet for this
            // view model.
            ShowChips();
        }

        /// <summary>
        /// Handler for a dependency-property change: detaches from the old ViewModel, then adopts
        /// and subscribes to the new value. A null new value leaves the view without a view model;
        /// a value of another type makes the cast throw.
        /// </summary>
        private void OnChipsViewModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnChipsViewModelChanged(ViewModel);

            ViewModel = (ReplayerSeatViewModel)e.NewValue;
            SubscribeToViewModel(ViewModel);
        }

        #endregion

        #endregion
    }
}
