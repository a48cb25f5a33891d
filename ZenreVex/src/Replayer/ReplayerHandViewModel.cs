using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A hand being replayed: its states (start, one per street dealt and per action, results), the seats and the step navigation.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject, IReplayerHandNavigationObserver, IReplayerHandNavigationStateProvider
    {
        private readonly List<ActionInHand> actions;

        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat, bool isMini)
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            ReplayerProfile = ReplayerProfile.ForRoom(hand.Room);
            actions = hand.GetAllActions();

            var finalStreet = (Streets)Math.Max((int)(actions.LastOrDefault()?.Street ?? Streets.Preflop), hand.PlayersLeftCount > 1 ? (int)(hand.Board?.LastStreet ?? Streets.Preflop) : 0);
            HandStates = new List<ReplayerHandState> { new ReplayerHandState { Street = Streets.Preflop, IsFirstState = true } };
            for (int i = 0; i <= actions.Count; i++)
            {
                // Each street dealt starts with a state of its own: its board, none of its actions.
                var street = i < actions.Count ? actions[i].Street : finalStreet;
                for (var dealt = HandStates[HandStates.Count - 1].Street; dealt < street;)
                {
                    dealt = dealt == Streets.Preflop ? Streets.Flop : dealt + 1;
                    HandStates.Add(new ReplayerHandState { ActionsCount = i, LastActionInHand = i > 0 ? actions[i - 1] : null, Street = dealt });
                }
                if (i < actions.Count)
                    HandStates.Add(new ReplayerHandState { ActionsCount = i + 1, LastActionInHand = actions[i], Street = actions[i].Street });
            }
            HandStates.Add(new ReplayerHandState { ActionsCount = actions.Count, LastActionInHand = actions.LastOrDefault(), IsFinalState = true, Street = finalStreet });

            // The player on the preferred seat sits at the bottom; the others follow clockwise by seat number.
            var players = hand.Players.OrderBy(x => x.SeatNmb).ToList();
            var preferred = players.FindIndex(x => x.Nickname == nicknameOnPrefferedSeat);
            if (preferred > 0)
                players = players.Skip(preferred).Concat(players.Take(preferred)).ToList();
            Seats = players.Select(x => new ReplayerSeatViewModel(x, this)).ToList();

            SetHandState(HandStates[0], false);
        }

        public Hand Hand { get; }
        public string NicknameOnPrefferedSeat { get; }
        public ReplayerProfile ReplayerProfile { get; }
        public List<ReplayerHandState> HandStates { get; }
        public List<ReplayerSeatViewModel> Seats { get; }

        public ReplayerHandState CurrentHandState { get; private set; }
        public int CurrentHandStateIndex => HandStates.IndexOf(CurrentHandState);

        public List<Card> BoardCards => Hand.Board?.Cards.Take((int)CurrentHandState.Street).ToList() ?? new List<Card>();
        public double Pot { get; private set; }

        // The geometry is kept as numbers, so that a hand steps where WPF's types don't load.
        private double replayerWidth, replayerHeight;
        public Size ReplayerSize
        {
            get => new Size(replayerWidth, replayerHeight);
            set => (replayerWidth, replayerHeight) = (value.Width, value.Height);
        }
        public Point PotChipsStartPoint => new Point(replayerWidth / 2, replayerHeight / 2);

        public event Action<ReplayerHandViewModel, ReplayerHandStateChangedEventArgs> HandStateChanged;
        public event Action StateUpdated;

        public Streets CurrentStreet => CurrentHandState.Street;
        public Streets LastStreet => HandStates[HandStates.Count - 1].Street;
        public bool IsNextActionAvailable => CurrentHandStateIndex < HandStates.Count - 1;
        public bool IsPreviousActionAvailable => CurrentHandStateIndex > 0;

        /// <summary>
        /// Puts the seats in the given state; a step forward by one state is animated when animate is set.
        /// </summary>
        public void SetHandState(ReplayerHandState state, bool animate)
        {
            var previous = CurrentHandState;
            animate &= previous != null && HandStates.IndexOf(state) == HandStates.IndexOf(previous) + 1;
            CurrentHandState = state;

            var done = actions.Take(state.ActionsCount).ToList();
            var onStreet = done.Where(x => x.Street == state.Street && !state.IsFinalState).ToList();
            var showAll = state.IsFinalState && Hand.HasShowDown;
            // Bets going to the pot stay in front of the players until their animation takes them.
            var betsToPot = animate && !state.IsFinalState && state.Street != previous.Street;
            var oldBets = Seats.ToDictionary(x => x, x => x.BetAmount);
            Pot = 0;

            foreach (var seat in Seats)
            {
                var player = seat.Player;
                var mine = done.Where(x => x.Nickname == player.Nickname).ToList();
                var blind = GetBlind(player);
                // In the end the uncalled bets are back with their owners.
                var invested = state.IsFinalState ? player.Invested : (player.PostedAnte ? Hand.Ante : 0) + player.PostedDead + blind + mine.Sum(x => x.AmountInvested);
                var bet = state.IsFinalState ? 0 : (state.Street == Streets.Preflop ? blind : 0) + onStreet.Where(x => x.Nickname == player.Nickname).Sum(x => x.AmountInvested);
                Pot += invested - bet;
                seat.IsFolded = mine.Any(x => x.Type == ActionTypes.Fold);
                seat.Stacksize = (state.IsFinalState ? player.InitialStacksize + player.AmountWonInHand : player.InitialStacksize - invested).Rounded(2);
                // In the end the winners have the chips they collected in front of them.
                if (!betsToPot || oldBets[seat] <= 0)
                    seat.BetAmount = seat.ChipsAmount = state.IsFinalState ? player.Collected : bet;
                seat.IsActive = !state.IsFinalState && (state.LastActionInHand == null ? Hand.FirstPlayerToAct : state.LastActionInHand.NextPlayerToAct) == player;

                var isHero = player.Nickname == Hand.Heroname || player.IsHero;
                var shown = !seat.IsFolded && (showAll && player.WentToSd || (isHero ? ConfigReplayer.I.ShowHerosCards : ConfigReplayer.I.ShowOpponentsCards));
                var cards = seat.IsFolded ? null : player.PocketCards?.ListCards;
                seat.VisibleCards = shown && cards != null ? cards.Select(x => new ReplayerCardViewModel { Card = x }).ToList() : new List<ReplayerCardViewModel>();
                seat.HiddenCards = shown && cards != null || seat.IsFolded ? new List<ReplayerCardViewModel>()
                    : Enumerable.Range(0, cards?.Count ?? (Hand.IsOmaha ? 4 : 2)).Select(x => new ReplayerCardViewModel { IsHidden = true }).ToList();
            }

            if (animate)
                Animate(state, betsToPot, oldBets);

            Pot = Pot.Rounded(2);
            RaisePropertyChanged(nameof(CurrentHandState));
            RaisePropertyChanged(nameof(BoardCards));
            RaisePropertyChanged(nameof(Pot));
            HandStateChanged?.Invoke(this, new ReplayerHandStateChangedEventArgs { NewState = state });
            StateUpdated?.Invoke();
        }

        private void Animate(ReplayerHandState state, bool betsToPot, Dictionary<ReplayerSeatViewModel, double> oldBets)
        {
            foreach (var seat in Seats)
            {
                if (state.IsFinalState && seat.Player.Collected > 0)
                    seat.OnChipsToWinnerAnimated(seat.Player.Collected, seat.Player.Collected);
                else if (betsToPot && oldBets[seat] > 0)
                    seat.OnChipsToPotAnimated(PotChipsStartPoint);
            }

            var last = state.LastActionInHand;
            if (!state.IsFinalState && last != null && last.Street == state.Street && Seats.FirstOrDefault(x => x.Nickname == last.Nickname) is ReplayerSeatViewModel acted)
            {
                acted.OnActionAnimated(last.Type);
                if (last.Type == ActionTypes.Fold)
                    acted.OnFoldAnimated();
                else if (last.AmountInvested > 0)
                    acted.OnChipsAnimated();
            }
        }

        private double GetBlind(PlayerInHand player)
        {
            return player.PostedStraddle ? Hand.Straddle : player.PostedBigBlindFirst || player.PostedBigBlindOutOfQueue ? Hand.BBAmount
                : player.PostedSmallBlindFirst || player.PostedSmallBlindOutOfQueue ? Hand.SBAmount : 0;
        }

        /// <summary>
        /// Lays the seats out on an ellipse over ReplayerSize, the first seat at the bottom.
        /// </summary>
        public void OnReplayerSizeChanged()
        {
            double w = replayerWidth, h = replayerHeight;
            for (int i = 0; i < Seats.Count; i++)
            {
                var angle = Math.PI / 2 + 2 * Math.PI * i / Seats.Count;
                var center = new Point(w / 2 + w * 0.4 * Math.Cos(angle), h / 2 + h * 0.38 * Math.Sin(angle));
                Seats[i].SeatBounds = new Rect(center.X - w * 0.08, center.Y - h * 0.08, w * 0.16, h * 0.16);
                Seats[i].ChipsLeftBottomCorner = new Point(center.X + (w / 2 - center.X) * 0.45, center.Y + (h / 2 - center.Y) * 0.45);
                Seats[i].ChipWidth = w / 40;
            }
            RaisePropertyChanged(nameof(PotChipsStartPoint));
        }

        public void OnNextAction()
        {
            if (IsNextActionAvailable)
                SetHandState(HandStates[CurrentHandStateIndex + 1], true);
        }

        public void OnPreviousAction()
        {
            if (IsPreviousActionAvailable)
                SetHandState(HandStates[CurrentHandStateIndex - 1], false);
        }

        /// <summary>
        /// Goes to the street's first state, its board dealt; a street the hand doesn't reach gives the final state.
        /// </summary>
        public void OnSwitchStreet(Streets street)
        {
            var first = HandStates.FindIndex(x => x.Street >= street);
            SetHandState(HandStates[first < 0 ? HandStates.Count - 1 : first], false);
        }

        public void OnReset()
        {
            SetHandState(HandStates[0], false);
        }

        public void OnSkipToEnd()
        {
            SetHandState(HandStates[HandStates.Count - 1], false);
        }
    }
}
