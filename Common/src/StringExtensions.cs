using System.Globalization;
using System.Linq;

namespace Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// The string without its white-space characters (non-breaking spaces included).
        /// </summary>
        public static string RemoveSpaces(this string str)
        {
            return new string(str.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// The string without its last character; an empty string stays empty.
        /// </summary>
        public static string CutLastChar(this string str)
        {
            return str.Length == 0 ? str : str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// The text between the first start at or after startIndex and the next end after it; null when either is missing.
        /// </summary>
        public static string BetweenFirstAndNext(this string str, string start, string end, int startIndex)
        {
            var from = str.IndexOf(start, startIndex, System.StringComparison.Ordinal);
            if (from < 0)
                return null;
            from += start.Length;
            var to = str.IndexOf(end, from, System.StringComparison.Ordinal);
            return to < 0 ? null : str.Substring(from, to - from);
        }

        /// <summary>
        /// The string with every occurrence of value taken out.
        /// </summary>
        public static string Remove(this string str, string value)
        {
            return str.Replace(value, string.Empty);
        }

        /// <summary>
        /// The string without its last count characters.
        /// </summary>
        public static string RemoveLast(this string str, int count)
        {
            return str.Substring(0, str.Length - count);
        }

        public static int ToInt(this string str)
        {
            return int.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
