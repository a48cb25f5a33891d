using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Finds what a player's hole cards make with the board cards dealt by a street.
    /// </summary>
    public static class HandValueEvaluator
    {
        public static HandValues GetHandValueMask(List<Card> pocketCards, Board board, Streets street)
        {
            var boardCards = board.GetStreetCards(street).ToList();
            var all = pocketCards.Concat(boardCards).ToList();
            int category = GetCategory(all);
            HandValues res = 0;

            // A category the board alone already makes means the hole cards add nothing to it
            // (e.g. a paired board with no help), so it counts as Underdog. High card is left out
            // so that an unpaired board still gives HighCard.
            if (category > 0 && category == GetCategory(boardCards))
                res = HandValues.Underdog;
            else
                switch (category)
                {
                    case 0:
                        res = HandValues.HighCard;
                        break;
                    case 1:
                        res = GetPairValue(pocketCards, boardCards);
                        break;
                    case 2:
                        // TwoPair only when the two hole cards differ and each one pairs the
                        // board. A pocket pair, or one card with a paired board, is TwoPairHalf.
                        res = pocketCards[0].Rank != pocketCards[1].Rank && pocketCards.All(c => boardCards.Any(b => b.Rank == c.Rank)) ? HandValues.TwoPair : HandValues.TwoPairHalf;
                        break;
                    case 3:
                        res = pocketCards[0].Rank == pocketCards[1].Rank ? HandValues.Set : HandValues.TripsHalf;
                        break;
                    default:
                        // Categories 4 to 8 index this array from 0, so its order must follow
                        // GetCategory's numbering.
                        res = new[] { HandValues.Straight, HandValues.Flush, HandValues.FullHouse, HandValues.Quads, HandValues.StraightFlush }[category - 4];
                        break;
                }

            // Draw flags are added only while board cards are still to come.
            if (boardCards.Count < 5)
            {
                var draw = new DrawEvaluate_Holdem(pocketCards, boardCards).Evaluate();
                if (draw.FlushDraw) res |= HandValues.FlushDraw;
                if (draw.StraightDraw) res |= HandValues.StraightDraw;
                if (draw.Gutshot) res |= HandValues.Gutshot;
                if (draw.Backdoor) res |= HandValues.Backdoor;
            }

            return res;
        }

        private static HandValues GetPairValue(List<Card> pocketCards, List<Card> boardCards)
        {
            var ranks = boardCards.Select(x => x.Rank).ToList();
            if (pocketCards[0].Rank == pocketCards[1].Rank)
            {
                int rank = pocketCards[0].Rank;
                return rank > ranks.Max() ? HandValues.OverPair : rank < ranks.Min() ? HandValues.UnderPair : HandValues.MiddlePair;
            }

            // A board pair would have made Underdog, so here exactly one hole card pairs the
            // board, and First finds it.
            int paired = pocketCards.First(c => ranks.Contains(c.Rank)).Rank;
            return paired == ranks.Max() ? HandValues.TopPair : paired == ranks.Min() ? HandValues.BottomPair : HandValues.MiddlePair;
        }

        /// <summary>
        /// 0 high card, 1 pair, 2 two pair, 3 trips, 4 straight, 5 flush, 6 full house, 7 quads,
        /// 8 straight flush.
        /// </summary>
        private static int GetCategory(List<Card> cards)
        {
            var flushSuit = cards.GroupBy(x => x.Suit).FirstOrDefault(g => g.Count() >= 5);
            if (flushSuit != null && IsStraight(flushSuit.Select(x => x.Rank)))
                return 8;

            var counts = cards.GroupBy(x => x.Rank).Select(g => g.Count()).OrderByDescending(x => x).ToList();
            if (counts[0] == 4)
                return 7;
            // counts[1] >= 2 also takes two sets of trips as a full house.
            if (counts[0] == 3 && counts.Count > 1 && counts[1] >= 2)
                return 6;
            if (flushSuit != null)
                return 5;
            if (IsStraight(cards.Select(x => x.Rank)))
                return 4;
            if (counts[0] == 3)
                return 3;
            if (counts[0] == 2)
                return counts.Count > 1 && counts[1] == 2 ? 2 : 1;
            return 0;
        }

        private static bool IsStraight(IEnumerable<int> ranks)
        {
            var set = new HashSet<int>(ranks);
            // The ace also counts as 1, so A-2-3-4-5 is a straight.
            if (set.Contains(14))
                set.Add(1);
            return set.Any(r => Enumerable.Range(r, 5).All(set.Contains));
        }
    }
}
