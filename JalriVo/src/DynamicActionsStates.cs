/*
 * Models a live poker hand as verifiable action and deal records, plus a mutable per-hand state.
 * That state tracks the street, each seat's bet and last action, the folded players and the last
 * actor. Callers feed observed changes into LiveDynamicHandState through HandleStreetChanged and
 * HandlePlayersActionChanged, and each street change clears bets, actions and the last actor.
 * NextPlayersToAct then orders the unfolded seats with DynamicSeatSorterByDistance around a
 * reference seat and walks them starting from the last actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo.Common;

namespace JalriVo {
    /// <summary>
    /// A single player action; its nullable fields are only dependable after Verify has passed.
    /// </summary>
    public class ActionLive : IVerifiableLiveAction {
        public int SeatNmb;
        public ActionType? Type;
        public bool? IsAllin;
        public double? Amount;
        /// <summary>
        /// Checked only for Raise, where Verify requires it to be non-null and nonzero.
        /// </summary>
        public double? RaiseAmountDifference;

        public override string ToString() {
            return $"{SeatNmb}: {Type} {Amount} {(IsAllin != null && IsAllin.Value ? " AllIn" : null)}";
        }

        public ILiveAction Clone() {
            return new ActionLive {SeatNmb = SeatNmb, Type = Type, IsAllin = IsAllin, Amount = Amount, RaiseAmountDifference = RaiseAmountDifference};
        }

        public void Verify() {
            if (SeatNmb <= 0)
                throw new InvalidOperationException("Invalid seatNmb " + SeatNmb);
            if (Type == null)
                throw new InvalidOperationException("Action Type can't be null");
            if (IsAllin == null)
                throw new InvalidOperationException("IsAllin flag can't be null");
            // Fold and Check may carry no amount, but every other type needs a nonzero Amount. A
            // negative Amount fails for any type, while a null Amount makes the lifted comparison
            // false.
            if ((Type != ActionType.Fold && Type != ActionType.Check && (Amount == null || Amount.Value.IsAlmostEqual(0))) || Amount < 0) {
                throw new InvalidOperationException($"Invalid action amount of seat {SeatNmb} {Type} \"{Amount}\"");
            }
            if (Type == ActionType.Raise && (RaiseAmountDifference == null || RaiseAmountDifference.Value.IsAlmostZero()))
                throw new InvalidOperationException("RaiseAmountDiffernce should have non zero value for Raise action");
        }
    }

    public class DealLive : IVerifiableLiveAction {
        private readonly long _gameNumber;
        public Street Street;
        /// <summary>
        /// Two characters per card, so flop, turn and river boards are 6, 8 and 10 characters long,
        /// as Verify enforces.
        /// </summary>
        public string Board;

        public DealLive(long gameNumber) {
            _gameNumber = gameNumber;
        }

        public string FlopBoard => Board.Substring(0, 6);

        public string TurnBoard => Board.Substring(0, 8);

        /// <summary>
        /// On the flop all three cards are new; on later streets only the final two characters, the
        /// card just dealt, are returned.
        /// </summary>
        public string StreetCards => Street == Street.Flop ? Board : Board.Substring(Board.Length - 2, 2);

        public long GameNumber => _gameNumber;

        public void Verify() {
            // Preflop allows only a null, empty or whitespace board.
            if (Street == Street.Preflop && !string.IsNullOrWhiteSpace(Board))
                throw new InvalidOperationException("Board on preflop should be null");
            if (Street == Street.Flop && Board?.Length != 6)
                throw new InvalidOperationException($"Invalid flop board \"{Board}\"");
            if (Street == Street.Turn && Board?.Length != 8)
                throw new InvalidOperationException($"Invalid turn board \"{Board}\"");
            if (Street == Street.River && Board?.Length != 10)
                throw new InvalidOperationException($"Invalid river board \"{Board}\"");
        }

        public override string ToString() {
            return $"{Street}: {Board}";
        }

        public ILiveAction Clone() {
            return new DealLive(_gameNumber) {Street = Street, Board = Board};
        }
    }

    /// <summary>
    /// Marks the end of a hand; it carries no data, so Clone just returns a fresh instance.
    /// </summary>
    public class HandEndLive : ILiveAction {
        public ILiveAction Clone() {
            return new HandEndLive();
        }
    }

    public partial class LiveDynamicHandState {
        private readonly StartHandLive _initialState;

        public Street Street;
        public StartHandLive InitialState => _initialState;

        /// <summary>
        /// Null until someone acts on the current street; it is the starting point NextPlayersToAct
        /// walks from.
        /// </summary>
        public int? LastActedSeatNmbOnStreet;
        public HashSet<string> FoldedPlayers;

        /// <summary>
        /// True once the hand has left preflop or any seat has a recorded action.
        /// </summary>
        public bool HasAnyAction
            => Street != Street.Preflop || SeatStates.Values.Any(x => x.LastActionOnStreet != null);

        public bool IsStreetChanged(Street currentStreet) => Street != currentStreet;

        public bool IsLastActionChanged(string nickname, ActionType currentAction, double betAmount) {
            LiveDynamicSeatState state;
            // An unknown nickname counts as changed.
            if (!SeatStates.TryGetValue(nickname, out state)) return true;
            // Bet amounts are compared through IsAlmostEqual rather than exact equality.
            return currentAction != state.LastActionOnStreet ||
                   !betAmount.IsAlmostEqual(state.BetAmount);
        }

        public bool IsPlayerFolded(string nickname) => FoldedPlayers.Contains(nickname);

        public int GetSeatNmb(string nickname) {
            // Searches the starting seats, not SeatStates, and the first matching nickname wins.
            var player = _initialState.Seats.FirstOrDefault(x => x.Nickname == nickname);
            if (player == null)
                throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found.");
            return player.SeatNmb;
        }

        public IEnumerable<string> NextPlayersToAct() {
            // Folded players are filtered out before ordering, and the straddle seat is looked up
            // only when the hand has a straddle.
            return NextPlayersToAct(LastActedSeatNmbOnStreet, SeatStates.Values.Where(x => !IsPlayerFolded(x.Nickname)).ToList(), Street, _initialState.GetDealerSeatNmb(), _initialState.GetBigBlindSeatNmb(), _initialState.TableSize, _initialState.HasStraddle, _initialState.HasStraddle ? _initialState.GetStraddlePoster().SeatNmb : 0);
        }

        public static IEnumerable<string> NextPlayersToAct(int? lastActedSeatNmb, List<LiveDynamicSeatState> seatStates, Street street, int dealerSeatNmb, int bbSeatNmb, int tableSize, bool hasStraddle, int straddleSeatNmb) {
            // The reference seat sorts last: the straddle or big blind preflop, the dealer
            // afterwards. Sort reorders the passed list in place.
            seatStates.Sort(new DynamicSeatSorterByDistance(street == Street.Preflop ? hasStraddle ? straddleSeatNmb : bbSeatNmb : dealerSeatNmb, tableSize));
            // Passes -1 when nobody has acted on this street yet, otherwise the last actor's index
            // in the sorted list.
            foreach (var seatState in seatStates.RoundEnumerateNext(lastActedSeatNmb == null ? -1 : seatStates.IndexOf(x => x.SeatNmb == lastActedSeatNmb.Value))) {
                yield return seatState.Nickname;
            }
        }

        public void HandlePlayersFold(string nickname) {
            // The HashSet ignores repeated folds.
            FoldedPlayers.Add(nickname);
        }

        public void HandleStreetChanged(Street newStreet) {
            Street = newStreet;
            foreach (var seatState in SeatStates.Values) {
                // Bets are per street, so they restart at zero. Clearing the last actor below
                // makes NextPlayersToAct pass -1 again.
                seatState.BetAmount = 0;
                seatState.LastActionOnStreet = null;
            }
            LastActedSeatNmbOnStreet = null;
        }

        public void HandlePlayersActionChanged(string nickname, ActionType action, double betAmount, int seatNmb) {
            LiveDynamicSeatState state;
            // The seat number appears only in the error message; the lookup is by nickname.
            if (!SeatStates.TryGetValue(nickname, out state))
                throw new InvalidOperationException(
                    $"LiveDynamicSeatState #{seatNmb} not found in LiveDynamicHandState");
            state.LastActionOnStreet = action;
            state.BetAmount = betAmount;
            state.SeatNmb = seatNmb;
            state.Nickname = nickname;

            LastActedSeatNmbOnStreet = seatNmb;

            // A fold is also stored in FoldedPlayers, which drops the player from
            // NextPlayersToAct.
            if (action == ActionType.Fold) HandlePlayersFold(nickname);
        }

        public void UpdateHero(int herosSeatNmb, string herosCards) {
            // Changes the player in InitialState, not the per-street seat state.
            var state = InitialState.GetPlayer(herosSeatNmb);
            state.IsHero = true;
            state.PocketCards = herosCards;
        }
    }

    public partial class DynamicSeatSorterByDistance : IComparer<LiveDynamicSeatState> {
        /// <summary>
        /// The reference seat, which sorts last, and the table size used to wrap distances.
        /// </summary>
        private readonly int _seatNmb;
        private readonly int _tablesSize;

        public int Compare(LiveDynamicSeatState x, LiveDynamicSeatState y) {
            if (x == null) throw new ArgumentNullException(nameof(x));
            if (y == null) throw new ArgumentNullException(nameof(y));
            
            // Negated so the larger distance sorts first. With table size 6 and reference seat 3,
            // distances are seat 4→5, 5→4, 6→3, 1→2, 2→1 and 3→0, giving the order 4, 5, 6, 1, 2,
            // 3.
            return -GetDistance(x.SeatNmb, _seatNmb, _tablesSize).CompareTo(GetDistance(y.SeatNmb, _seatNmb, _tablesSize));
        }

        /// <summary>
        /// Counts seats from a forward to d, adding e when a lies past d.
        /// </summary>
        private static int GetDistance(int a, int d, int e) {
            var result = d - a;
            if (result < 0) result += e;
            return result;
        }
    }
}
