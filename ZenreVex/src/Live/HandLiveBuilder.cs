/*
 * Advances a live hand as table events arrive: street changes, seat state changes and shown cards
 * are written into HandState. SeatsStates keeps the last known bet and action for each seat, so an
 * incoming seat state can be turned into an action by comparing it with the stored one. A street
 * change must move the board forward by exactly one street, and it clears the stored bets and last
 * actions.
 */
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using Common;

namespace ZenreVex.Live
{
    public partial class HandLiveBuilder
    {
        #region Fields

        public HandStateLive HandState;

        public SeatStateLive[] SeatsStates;

        #endregion

        #region Public Methods and Operators

        public void OnStreetChanged(string boardCards, bool verify = false)
        {
            if (boardCards == null)
                throw new ArgumentNullException(nameof(boardCards));

            var newBoard = new Board(boardCards);

            // The new board must reach exactly the street after the current one; for example, with
            // CurrentStreet Flop, a board whose last street is River throws.
            var lastNewStreet = newBoard.LastStreet;
            var nextHandStreet = HandState.CurrentStreet.NextStreet();
            if (lastNewStreet != nextHandStreet)
                throw new InvalidOperationException(string.Format("At least one street has been skipped. " +
                                                                  "CurrentStreet is {0} but board is {1}",
                                                                  HandState.CurrentStreet, boardCards));

            if (verify)
            {
                var summaryData = HandState.CalculateSummaryData();
                bool missedUncalledBet = true;
                // An outstanding uncalled bet blocks the street change unless some seated player
                // has invested at least their whole starting stack, which is treated as an all-in
                // that lets the board run out.
                if (summaryData.UncalledBet > 0)
                {
                    for (int seatNmb = 0; seatNmb < summaryData.Investments.Length; seatNmb++)
                    {
                        var seatState = HandState.InitialState.FindSeat(seatNmb);
                        if (seatState == null)
                            continue;
                        if (seatState.Stacksize <= summaryData.Investments[seatNmb])
                        {
                            missedUncalledBet = false;
                            break;
                        }
                    }
                    if (missedUncalledBet)
                        throw new InvalidOperationException("Switching street when there is uncalled bet");
                }
            }
            HandState.AddNextStreet();
            HandState.Board.Board = newBoard;
            // Bets and last actions count per street, so they are cleared before the new street's
            // actions arrive.
            SeatsStates.NotNull()
                       .ForEach(x =>
                                {
                                    x.BetAmount = 0;
                                    x.LastAction = null;
                                });
        }

        public virtual void HandleSeatStateChanged(SeatStateLive seatState)
        {
            // The action is derived from the stored previous state before the lines below
            // overwrite it; doing it afterwards would compare the seat with itself.
            ActionDataLive action = ActionFromSeatStates(seatState, GetSeatState(seatState.SeatNmb));
            HandState.AddAction(action);
                var prevSeatState = GetSeatState(seatState.SeatNmb);
                prevSeatState.BetAmount = seatState.BetAmount;
                prevSeatState.LastAction = action;
        }

        protected SeatStateLive GetSeatState(int seatNmb)
        {
            return SeatsStates[seatNmb];
        }

        public virtual void HandleShownCards(int seatNmb, PocketCards pocketCards)
        {
            this.HandState.AddShownCards(seatNmb, pocketCards);
        }

        #endregion
    }
}
