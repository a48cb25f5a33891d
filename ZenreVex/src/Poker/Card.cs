using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One playing card, written as rank and lowercase suit, e.g. "Ah" or "Tc".
    /// </summary>
    public class Card : IEquatable<Card>
    {
        /// <summary>
        /// Throws ArgumentException for text that is not a rank and a suit.
        /// </summary>
        public Card(string abbreviation)
        {
            if (abbreviation == null || abbreviation.Length != 2)
                throw new ArgumentException($"Can't read card \"{abbreviation}\"");
            Rank = abbreviation[0].ToCardRank();
            var suit = abbreviation[1].ToCardSuitOrNull();
            if (Rank == 0 || suit == null)
                throw new ArgumentException($"Can't read card \"{abbreviation}\"");
            Suit = suit.Value;
        }

        /// <summary>
        /// 2 to 14, the ace high.
        /// </summary>
        public int Rank { get; }
        public Suits Suit { get; }
        public string Abbreviation => RankAbbreviations[Rank] + Suit.ToAbbreviation();

        public bool Equals(Card other) => other != null && Rank == other.Rank && Suit == other.Suit;
        public override bool Equals(object obj) => Equals(obj as Card);
        public override int GetHashCode() => Rank * 4 + (int)Suit;
        public override string ToString() => Abbreviation;

        private const string RankAbbreviations = "  23456789TJQKA";
    }

    public static class CardsListExtensions
    {
        public static string ToAbbreviation(this Suits suit) => "dcsh"[(int)suit].ToString();

        /// <summary>
        /// The suit letters of the cards, in order.
        /// </summary>
        public static string GetSuitStr(this IEnumerable<Card> cards) => string.Concat(cards.Select(x => x.Suit.ToAbbreviation()));

        /// <summary>
        /// All cards of one suit.
        /// </summary>
        public static bool IsSuit(this IList<Card> cards) => cards.All(x => x.Suit == cards[0].Suit);

        /// <summary>
        /// All cards of one rank.
        /// </summary>
        public static bool IsPair(this IList<Card> cards) => cards.All(x => x.Rank == cards[0].Rank);
    }
}
