using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The community cards in deal order, read from text like "Ah7d2c" (spaces and commas are
    /// skipped), with the texture of each street: high cards, pairing, suits and connectedness.
    /// </summary>
    public class Board
    {
        public Board(string board)
        {
            Cards = board.Replace(" ", "").Replace(",", "").GetCards();
            if (Cards.Count > 5 || Cards.Count > 0 && Cards.Count < 3)
                throw new ArgumentException($"Invalid board \"{board}\"");
        }

        public List<Card> Cards { get; }
        public string BoardStr => string.Concat(Cards.Select(x => x.Abbreviation));

        /// <summary>
        /// The last street dealt: Preflop for an empty board.
        /// </summary>
        public Streets LastStreet => Cards.Count == 0 ? Streets.Preflop : (Streets)(Cards.Count);

        public bool IsEmptyOnStreet(Streets street) => Cards.Count < CardsCount(street);

        /// <summary>
        /// The board as it is on the street, e.g. four cards on the turn.
        /// </summary>
        public string GetStreetBoardString(Streets street) => string.Concat(Cards.Take(CardsCount(street)).Select(x => x.Abbreviation));

        /// <summary>
        /// The cards dealt on the street: three on the flop, one on the turn or river.
        /// </summary>
        public List<Card> GetStreetCards(Streets street) => street == Streets.Flop ? Cards.Take(3).ToList() : Cards.Skip(CardsCount(street) - 1).Take(1).ToList();

        public Card GetBoardLastCard(Streets street) => Cards[CardsCount(street) - 1];

        #region Flop
        public Card FlopHighCard => Sorted(3).ElementAtOrDefault(0);
        public Card FlopSecondCard => Sorted(3).ElementAtOrDefault(1);
        public Card FlopThirdCard => Sorted(3).ElementAtOrDefault(2);
        public bool IsFlopXXX => Shape(3) == "3";
        public bool IsFlop3f => MaxSuited(3) == 3;
        public bool IsFlop2f => MaxSuited(3) == 2;
        /// <summary>
        /// Rank gap between the flop's high and second card.
        /// </summary>
        public int GapFlop1 => FlopHighCard.Rank - FlopSecondCard.Rank;
        /// <summary>
        /// Rank gap between the flop's second and third card.
        /// </summary>
        public int GapFlop2 => FlopSecondCard.Rank - FlopThirdCard.Rank;

        /// <summary>
        /// True for exactly one pair on the flop; gives the paired rank and the third card's rank.
        /// </summary>
        public bool IsFlopPaired(out int pairRank, out int thirdCardRank)
        {
            var groups = Groups(3);
            var paired = Shape(3) == "21";
            pairRank = paired ? groups[0].Key : 0;
            thirdCardRank = paired ? groups[1].Key : 0;
            return paired;
        }
        #endregion

        #region Turn
        public List<Card> TurnBoardCards => Cards.Take(4).ToList();
        public Card TurnCard => Cards.ElementAtOrDefault(3);
        public Card TurnHighCard => Sorted(4).ElementAtOrDefault(0);
        public Card TurnSecondCard => Sorted(4).ElementAtOrDefault(1);
        public bool IsTurnOverCard => Cards.Take(3).All(x => x.Rank < TurnCard.Rank);
        public bool IsTurnXXYZ => Shape(4) == "211";
        public bool IsTurnXXYY => Shape(4) == "22";
        public bool IsTurnXXXY => Shape(4) == "31";
        public bool IsTurnXXXX => Shape(4) == "4";
        public bool IsTurnBoard4f => MaxSuited(4) == 4;
        public bool IsTurnBoard3f => MaxSuited(4) == 3;
        public bool IsTurn2f => MaxSuited(4) == 2;
        public bool IsTurnBoardRainbow => MaxSuited(4) == 1;
        /// <summary>
        /// Four ranks in a row, e.g. 9876 or A234.
        /// </summary>
        public bool IsTurnBoard4s => MaxInWindow(4, 4) == 4;
        /// <summary>
        /// Four ranks within five with one missing, e.g. 9875.
        /// </summary>
        public bool IsTurnBoardInARowWith1Gap => !IsTurnBoard4s && MaxInWindow(4, 5) == 4;
        /// <summary>
        /// The smallest rank distance between neighbouring distinct ranks of the turn board; 0
        /// when there is none.
        /// </summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = Groups(4).Select(x => x.Key).OrderByDescending(x => x).ToList();
                return ranks.Count < 2 ? 0 : ranks.Zip(ranks.Skip(1), (a, b) => a - b).Min();
            }
        }
        #endregion

        #region River
        public Card RiverCard => Cards.ElementAtOrDefault(4);
        public Card RiverHighCard => Sorted(5).ElementAtOrDefault(0);
        public Card RiverSecondCard => Sorted(5).ElementAtOrDefault(1);
        public bool IsRiverOvercard => Cards.Take(4).All(x => x.Rank < RiverCard.Rank);
        public bool IsRiverXXYYZ => Shape(5) == "221";
        public bool IsRiverXXXYZ => Shape(5) == "311";
        public bool IsRiverXXXYY => Shape(5) == "32";
        public bool IsRiverXXXXY => Shape(5) == "41";
        public bool IsRiverBoard5f => MaxSuited(5) == 5;
        public bool IsRiverBoard4f => MaxSuited(5) == 4;
        public bool IsRiverBoard3f => MaxSuited(5) == 3;
        /// <summary>
        /// A straight on the board.
        /// </summary>
        public bool IsRiver5s => MaxInWindow(5, 5) == 5;
        /// <summary>
        /// Four ranks in a row among the river board.
        /// </summary>
        public bool IsRiverBoard4s => MaxInWindow(5, 4) >= 4;
        /// <summary>
        /// Some five-rank span holds exactly four board ranks.
        /// </summary>
        public bool IsRiverBoardInARowWith1Gap => Windows(5, 5).Any(x => x == 4);
        #endregion

        public override string ToString() => BoardStr;

        private static int CardsCount(Streets street) => street == Streets.Preflop ? 0 : (int)street;

        private List<Card> Sorted(int count) => Cards.Take(count).OrderByDescending(x => x.Rank).ToList();

        /// <summary>
        /// Ranks grouped by count, then by rank, both descending.
        /// </summary>
        private List<IGrouping<int, Card>> Groups(int count) =>
            Cards.Take(count).GroupBy(x => x.Rank).OrderByDescending(x => x.Count()).ThenByDescending(x => x.Key).ToList();

        /// <summary>
        /// Rank counts, e.g. "211" for one pair on the turn; empty before the street.
        /// </summary>
        private string Shape(int count) => Cards.Count < count ? "" : string.Concat(Groups(count).Select(x => x.Count()));

        private int MaxSuited(int count) => Cards.Count < count ? 0 : Cards.Take(count).GroupBy(x => x.Suit).Max(x => x.Count());

        private int MaxInWindow(int count, int width) => Windows(count, width).DefaultIfEmpty().Max();

        /// <summary>
        /// For each span of width ranks (the ace also low), how many distinct board ranks it holds.
        /// </summary>
        private IEnumerable<int> Windows(int count, int width)
        {
            if (Cards.Count < count)
                yield break;
            var ranks = new HashSet<int>(Cards.Take(count).Select(x => x.Rank));
            if (ranks.Contains(14))
                ranks.Add(1);
            for (int low = 1; low + width - 1 <= 14; low++)
                yield return ranks.Count(x => x >= low && x < low + width);
        }
    }
}
