/*
 * Converts short poker card text into values: one-character ranks to numbers 2 through 14, suit
 * letters to Suits, and runs of two-character cards such as "AhKcQsJdTs" into lists of Card.
 * GetCards builds each Card from a two-character substring and turns any failure into an
 * ArgumentException. TryReadCards pulls cards one at a time from a StringReader and reports
 * failure by returning false, and ReadCards wraps it and maps failure to null. The two ToCardRank
 * overloads differ on unknown input: the string one throws, the char one returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenreVex.ParseAndProcess.Parsers;

using Common;

namespace ZenreVex.Poker
{
    public static class CardExtentions
    {
        /// <summary>
        /// Matches the rank text exactly and case-sensitively, so "T" is 10 and "A" is 14, which
        /// makes aces rank high. Anything else, including lowercase "t", two-character text or
        /// null, falls through the switch to the exception.
        /// </summary>
        public static int ToCardRank(this string rankAbbreviation)
        {
            switch (rankAbbreviation)
            {
                case "2":
                    return 2;
                case "3":
                    return 3;
                case "4":
                    return 4;
                case "5":
                    return 5;
                case "6":
                    return 6;
                case "7":
                    return 7;
                case "8":
                    return 8;
                case "9":
                    return 9;
                case "T":
                    return 10;
                case "J":
                    return 11;
                case "Q":
                    return 12;
                case "K":
                    return 13;
                case "A":
                    return 14;
            }
            throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
        }

        public static int ToCardRank(this char abbreviationChar)
        {
            // Digits map by their distance from '0', e.g. '7' - '0' = 7. Only '2' to '9' pass this
            // test, so '0', '1' and lowercase letters reach the 0 return.
            if ('2' <= abbreviationChar && abbreviationChar <= '9')
                return abbreviationChar - '0';
            if (abbreviationChar == 'T')
                return 10;
            if (abbreviationChar == 'J')
                return 11;
            if (abbreviationChar == 'Q')
                return 12;
            if (abbreviationChar == 'K')
                return 13;
            if (abbreviationChar == 'A')
                return 14;

            // Unknown characters give 0 instead of throwing, and callers can test for it because
            // valid ranks start at 2.
            return 0;
        }

        /// <summary>
        /// Only lowercase suit letters are recognised, so 'C' or 'H' returns null.
        /// </summary>
        public static Suits? ToCardSuitOrNull(this char suitChar)
        {
            if (suitChar == 'c') { return Suits.Clubs; }
            if (suitChar == 'h') { return Suits.Hearts; }
            if (suitChar == 's') { return Suits.Spades; }
            if (suitChar == 'd') { return Suits.Diamonds; }
            return null;
        }

        /// <summary>
        /// Split cards from string with format "AhKcQsJdTs".
        /// If we have problem with reading or validation cards raise exception.
        /// </summary>
        /// <param name="str">String with format "AhKcQsJdTs"</param>
        /// <returns>List of cards.</returns>
        public static List<Card> GetCards(this string str)
        {
            List<Card> cards = new List<Card>();
            try
            {
                // Steps two characters at a time, rank then suit. With an odd length the last
                // Substring runs past the end and throws, and a null string throws on Length; both
                // failures land in the catch.
                for (int i = 0; i < str.Length; i += 2)
                {
                    cards.Add(new Card(str.Substring(i, 2)));
                }
            }
            catch (Exception ex)
            {
                // Any failure, from Substring or from the Card constructor, is rethrown as
                // ArgumentException with the original as the inner exception, so a partial list is
                // never returned.
                throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", str), ex);
            }
            return cards;
        }

        /// <summary>
        /// НЕ МАГИЯ, СПОКОЙНО! ПРИНИМАЕТ СТРОКУ ВИДА "AhKcQsJdTs",
        /// ВОЗВРАЩАЕТ СПИСОК КАРТ
        /// </summary>
        public static List<Card> ReadCards(this string str)
        {
            List<Card> cards = null;
            // A failed read discards the partly filled list and yields null, so callers check for
            // null rather than catch an exception.
            if (TryReadCards(str, out cards))
                return cards;
            return null;
        }

        public static bool TryReadCards(this string str, out List<Card> cards)
        {
            var sr = new StringReader(str);
            cards = new List<Card>();

            // Runs Length / 2 times, so for "AhK" only one card is requested.
            for (int i = 0; i < str.Length / 2; i++)
            {
                Card card = sr.ReadCard();
                // The first null card ends the read with false, and cards keeps only the cards
                // read before it.
                if (card == null)
                    return false;

                cards.Add(card);
            }

            return true;
        }
    }
}
