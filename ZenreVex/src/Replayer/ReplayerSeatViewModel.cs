using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A player's seat in the replayer: stack, bet, cards and the animation events its view plays.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        public ReplayerSeatViewModel(PlayerInHand player, ReplayerHandViewModel parent)
        {
            Player = player;
            ParentHandViewModel = parent;
        }

        public PlayerInHand Player { get; }
        public string Nickname => Player.Nickname;
        public ReplayerHandViewModel ParentHandViewModel { get; }
        public ReplayerProfile ReplayerProfile => ParentHandViewModel.ReplayerProfile;

        public event Action ChipsAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;
        public event Action<double, double> ExtraChipsAnimated;

        public void OnChipsAnimated() => ChipsAnimated?.Invoke();
        public void OnChipsToPotAnimated(Point pot) => ChipsToPotAnimated?.Invoke(pot);
        public void OnChipsBackAnimated() => ChipsBackAnimated?.Invoke();
        public void OnExtraChipsBackAnimated(double chips, double bet) => ExtraChipsBackAnimated?.Invoke(chips, bet);
        public void OnChipsToPotBackAnimated(Point pot) => ChipsToPotBackAnimated?.Invoke(pot);
        public void OnActionAnimated(ActionTypes type) => ActionAnimated?.Invoke(type);
        public void OnFoldAnimated() => FoldAnimated?.Invoke();
        public void OnFoldBackAnimated() => FoldBackAnimated?.Invoke();
        public void OnChipsToWinnerAnimated(double chips, double amount) => ChipsToWinnerAnimated?.Invoke(chips, amount);
        public void OnExtraChipsAnimated(double chips, double bet) => ExtraChipsAnimated?.Invoke(chips, bet);

        // The geometry is kept as numbers, so that a hand steps where WPF's types don't load.
        private double seatLeft, seatTop, seatWidth, seatHeight;
        public Rect SeatBounds
        {
            get => new Rect(seatLeft, seatTop, seatWidth, seatHeight);
            set
            {
                (seatLeft, seatTop, seatWidth, seatHeight) = (value.Left, value.Top, value.Width, value.Height);
                RaisePropertyChanged(nameof(SeatBounds));
            }
        }

        private double chipsLeft, chipsBottom;
        public Point ChipsLeftBottomCorner
        {
            get => new Point(chipsLeft, chipsBottom);
            set
            {
                (chipsLeft, chipsBottom) = (value.X, value.Y);
                RaisePropertyChanged(nameof(ChipsLeftBottomCorner));
            }
        }

        public double ChipWidth { get; set; }

        private double betAmount;
        public double BetAmount
        {
            get => betAmount;
            set
            {
                betAmount = value;
                RaisePropertyChanged(nameof(BetAmount));
            }
        }

        private double chipsAmount;
        public double ChipsAmount
        {
            get => chipsAmount;
            set
            {
                chipsAmount = value;
                RaisePropertyChanged(nameof(ChipsAmount));
            }
        }

        private double stacksize;
        public double Stacksize
        {
            get => stacksize;
            set
            {
                stacksize = value;
                RaisePropertyChanged(nameof(Stacksize));
            }
        }

        private bool isActive;
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                RaisePropertyChanged(nameof(IsActive));
                IsActiveAnimated?.Invoke();
            }
        }

        public bool IsFolded { get; set; }

        private List<ReplayerCardViewModel> hiddenCards;
        public List<ReplayerCardViewModel> HiddenCards
        {
            get => hiddenCards;
            set
            {
                hiddenCards = value;
                RaisePropertyChanged(nameof(HiddenCards));
            }
        }

        private List<ReplayerCardViewModel> visibleCards;
        public List<ReplayerCardViewModel> VisibleCards
        {
            get => visibleCards;
            set
            {
                visibleCards = value;
                RaisePropertyChanged(nameof(VisibleCards));
            }
        }

        public bool IsCardsHidden { get; set; }
        public bool IsCardsVisible { get; set; }
    }
}
