using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// One action of a live hand by seat. Amount is what a bet or call adds, and the street total
    /// raised to for a raise, as in ActionInHand.
    /// </summary>
    public class ActionDataLive
    {
        public int SeatNmb;
        public ActionTypes ActionType;
        public double Amount;

        public static ActionDataLive FromActionInHand(ActionInHand action, InitialHandStateLive initialHandState)
        {
            return new ActionDataLive
            {
                SeatNmb = initialHandState.Seats.First(x => x.Nickname == action.Nickname).SeatNmb,
                ActionType = action.Type,
                Amount = action.Amount
            };
        }

        /// <summary>
        /// The nicknames are indexed by seat number.
        /// </summary>
        public ActionInHand ToActionInHand(string[] nicknames, Streets street)
        {
            return new ActionInHand { Type = ActionType, Amount = Amount, Nickname = nicknames[SeatNmb], Street = street };
        }
    }
}
