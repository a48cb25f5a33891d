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

        public static int ToInt(this string str)
        {
            return int.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
