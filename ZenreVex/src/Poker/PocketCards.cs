using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's hole cards (two for hold'em, four for Omaha), read from text like "AhJs" or
    /// "Ah Js".
    /// </summary>
    public class PocketCards
    {
        public PocketCards(string cards)
        {
            ListCards = cards.Replace(" ", "").Replace(",", "").GetCards();
        }

        public List<Card> ListCards { get; }
        public string AbbreviationAhJs => string.Concat(ListCards.Select(x => x.Abbreviation));

        /// <summary>
        /// Cell of the 13x13 preflop grid (13 * column + row, rank index 0 for the ace): pairs on
        /// the diagonal, suited hands above it, offsuit below. Hold'em hands only.
        /// </summary>
        public int GetPreflopCellNmb()
        {
            int hi = 14 - ListCards.Max(x => x.Rank), lo = 14 - ListCards.Min(x => x.Rank);
            return ListCards[0].Suit == ListCards[1].Suit ? 13 * lo + hi : 13 * hi + lo;
        }

        public override string ToString() => AbbreviationAhJs;
    }
}
