using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Copies of a hand cut at a point of its play and processed anew, as the replayer steps
    /// through it.
    /// </summary>
    public static class HandHelper
    {
        public static Hand GetHandInInitialStateProcessed(Hand hand) => GetPartialHandProcessed(hand, -1, Streets.Preflop);

        /// <summary>
        /// The hand with the streets up to lastStreet and the actions up to the one at
        /// lastActionIndex in GetAllActions (none for -1).
        /// </summary>
        public static Hand GetPartialHandProcessed(Hand hand, int lastActionIndex, Streets lastStreet)
        {
            // MemberwiseClone is a shallow copy, so the copy starts out sharing every list with
            // the original. Players, StreetDatas and Board are replaced below so that processing
            // the copy leaves the original hand untouched.
            var partial = (Hand)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hand, null);
            // Cleared so the value worked out for the full hand does not carry into the cut one.
            partial.PositionOfFirstRaiser = null;
            // Players are rebuilt on the copy with only these fields. Everything else is left as
            // the constructor sets it, so Process derives it again.
            partial.Players = hand.Players.Select(x => new PlayerInHand(partial)
            {
                SeatNmb = x.SeatNmb, Nickname = x.Nickname, InitialStacksize = x.InitialStacksize, Position = x.Position, IsDealer = x.IsDealer,
                IsHero = x.IsHero, PocketCards = x.PocketCards, IsSittingOut = x.IsSittingOut, PostedSmallBlindFirst = x.PostedSmallBlindFirst,
                PostedBigBlindFirst = x.PostedBigBlindFirst, PostedSmallBlindOutOfQueue = x.PostedSmallBlindOutOfQueue,
                PostedBigBlindOutOfQueue = x.PostedBigBlindOutOfQueue, PostedStraddle = x.PostedStraddle, PostedAnte = x.PostedAnte, PostedDead = x.PostedDead
            }).ToList();
            // This counts actions across all kept streets in play order. For example, with
            // lastActionIndex 4 and three preflop actions, the flop keeps 2. With -1 it is 0, so
            // no action is kept.
            var actionsLeft = lastActionIndex + 1;
            partial.StreetDatas = new List<StreetData>();
            // Ordering by Street makes the count run out in play order. Streets after lastStreet
            // are dropped even if the count is not used up.
            foreach (var street in hand.StreetDatas.Where(x => x.Street <= lastStreet).OrderBy(x => x.Street))
            {
                // Once the count is spent, the street is still added with its board cards but with
                // no actions.
                var actions = street.Actions.Take(actionsLeft).ToList();
                actionsLeft -= actions.Count;
                partial.StreetDatas.Add(new StreetData
                {
                    Street = street.Street, StreetBoardCards = street.StreetBoardCards, BoardStreetCard = street.BoardStreetCard,
                    Actions = actions.Select(x => new ActionInHand { Type = x.Type, Amount = x.Amount, Nickname = x.Nickname, Street = x.Street, IsAllin = x.IsAllin }).ToList()
                });
            }
            // The board is built only from the kept streets. It is null when none of them carries
            // cards.
            var cards = partial.StreetDatas.SelectMany(x => x.StreetBoardCards ?? new List<Card>()).ToList();
            partial.Board = cards.Count > 0 ? new Board(string.Concat(cards.Select(x => x.Abbreviation))) : null;
            partial.Process(Workflow.Get<IRegHelper>());
            return partial;
        }
    }
}
