/*
 * Character tests for parsing numbers, card notation and currency; every test compares exact
 * characters, so letter case matters and only ASCII digits count.
 */
namespace Common
{
    public static class CharExtensions
    {
        public static bool IsPointOrComma(this char c)
        {
            if ((c == '.') || (c == ','))
                return true;
            return false;
        }


        public static bool IsNonZeroDigit(this char c)
        {
            if ((c >= '1') && (c <= '9'))
                return true;
            return false;
        }


        public static bool IsDigit(this char c)
        {
            // Unlike char.IsDigit, digits from other scripts, such as Arabic-Indic ones, return
            // false.
            if ((c >= '0') && (c <= '9'))
                return true;
            return false;
        }


        public static bool IsDigitOrComma(this char c)
        {
            if (((c >= '0') && (c <= '9')) || (c == ','))
                return true;
            return false;
        }


        public static bool IsDigitPointOrComma(this char c)
        {
            if (((c >= '0') && (c <= '9')) || (c == '.') || (c == ','))
                return true;
            return false;
        }


        public static bool IsCardRank(this char c)
        {
            // Ranks are 2 to 9 and the uppercase letters A, K, J, Q and T; lowercase 'a' fails.
            if (("23456789".IndexOf(c) >= 0) || ("AKJQT".IndexOf(c) >= 0))
                return true;
            return false;
        }


        public static bool IsCardSuit(this char c)
        {
            // Suits must be lowercase s, h, c or d.
            if (("shcd".IndexOf(c) >= 0))
                return true;
            return false;
        }


        public static bool IsCurrencyChar(this char c)
        {
            bool retVal = false;

            // Accepts the dollar, pound, euro and yen signs only.
            if ((c == '$') || (c == '\u00a3') || (c == '\u20ac') || (c == '¥'))
                retVal = true;

            return retVal;
        }
    }
}
