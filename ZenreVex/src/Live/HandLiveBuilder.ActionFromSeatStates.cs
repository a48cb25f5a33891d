using System.Linq;
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public partial class HandLiveBuilder
    {
        /// <summary>
        /// The action that leads from the stored seat state to the new one: a fold when the new
        /// state says so, a check when the bet is unchanged, a call up to the highest bet, else a
        /// bet, or a raise to the new bet when somebody has bet already.
        /// </summary>
        protected virtual ActionDataLive ActionFromSeatStates(SeatStateLive seatState, SeatStateLive prevSeatState)
        {
            var action = new ActionDataLive { SeatNmb = seatState.SeatNmb, ActionType = ActionTypes.Check };
            var maxBet = SeatsStates.NotNull().Max(x => x.BetAmount);
            if (seatState.LastAction?.ActionType == ActionTypes.Fold)
                action.ActionType = ActionTypes.Fold;
            else if (seatState.BetAmount.IsAlmostEqual(prevSeatState.BetAmount))
                return action;
            else if (seatState.BetAmount <= maxBet || maxBet.IsAlmostZero())
            {
                action.ActionType = seatState.BetAmount <= maxBet ? ActionTypes.Call : ActionTypes.Bet;
                action.Amount = seatState.BetAmount - prevSeatState.BetAmount;
            }
            else
            {
                action.ActionType = ActionTypes.Raise;
                action.Amount = seatState.BetAmount;
            }
            return action;
        }
    }
}
