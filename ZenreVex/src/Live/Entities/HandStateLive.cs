using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// A live hand as it is built: its initial state, its board and its actions street by street.
    /// </summary>
    public class HandStateLive
    {
        public InitialHandStateLive InitialState;
        public BoardStateLive Board = new BoardStateLive();
        public List<StreetActionsLive> StreetActions = new List<StreetActionsLive> { new StreetActionsLive(Streets.Preflop) };

        public Streets LastStreet => StreetActions.Last().Street;

        public Streets CurrentStreet => LastStreet;

        public void AddNextStreet() => StreetActions.Add(new StreetActionsLive(CurrentStreet.NextStreet().Value));

        public void AddAction(ActionDataLive action) => StreetActions.Last().Actions.Add(action);

        public void AddShownCards(int seatNmb, PocketCards pocketCards) => InitialState.FindSeat(seatNmb).PocketCards = pocketCards;

        public bool IsFolded(int seatNmb) => StreetActions.Any(s => s.Actions.Any(x => x.SeatNmb == seatNmb && x.ActionType == ActionTypes.Fold));

        /// <summary>
        /// Each seat's chips in the pot (ante, blind and bets) and its bet on the last street; the
        /// part of the highest last-street bet that no other seat matched is uncalled.
        /// </summary>
        public SummaryDataLive CalculateSummaryData()
        {
            var size = InitialState.TableSize;
            var investments = new double[size];
            var bets = new double[size];
            foreach (var seat in InitialState.Seats)
            {
                bets[seat.SeatNmb] = seat.InitialBetAmount ?? 0;
                investments[seat.SeatNmb] = InitialState.Ante + bets[seat.SeatNmb];
            }
            foreach (var street in StreetActions)
            {
                if (street.Street != Streets.Preflop)
                    bets = new double[size];
                foreach (var action in street.Actions)
                {
                    var bet = action.ActionType == ActionTypes.Raise ? action.Amount : bets[action.SeatNmb] + action.Amount;
                    investments[action.SeatNmb] += bet - bets[action.SeatNmb];
                    bets[action.SeatNmb] = bet;
                }
            }
            var top = Enumerable.Range(0, size).OrderByDescending(x => bets[x]).ToList();
            return new SummaryDataLive
            {
                Investments = investments,
                BetAmounts = bets,
                UncalledBetSetNmb = top[0],
                UncalledBet = bets[top[0]] - (size > 1 ? bets[top[1]] : 0)
            };
        }

        /// <summary>
        /// The pot goes to the one seat left in, or else is split among the best hands shown.
        /// </summary>
        public List<HandWinnerData> CalculateWinners()
        {
            var pot = CalculateSummaryData().FinalPot;
            var inHand = InitialState.Seats.Where(x => !IsFolded(x.SeatNmb)).ToList();
            if (inHand.Count == 1)
                return new List<HandWinnerData> { new HandWinnerData { SeatNmb = inHand[0].SeatNmb, Nickname = inHand[0].Nickname, Pot = pot } };
            var board = Board.Board?.Cards ?? new List<Card>();
            var ranks = inHand.Where(x => x.PocketCards != null).ToDictionary(x => x, x => Hand.HandRank(x.PocketCards.ListCards.Concat(board).ToList()));
            var winners = ranks.Where(x => x.Value == ranks.Values.Max()).Select(x => x.Key).ToList();
            return winners.Select(x => new HandWinnerData { SeatNmb = x.SeatNmb, Nickname = x.Nickname, Pot = pot / winners.Count, Cards = x.PocketCards }).ToList();
        }
    }
}
