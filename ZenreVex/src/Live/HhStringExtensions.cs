using System.Linq;

namespace ZenreVex.Live
{
    /// <summary>
    /// Text pieces of written hand histories.
    /// </summary>
    public static class HhStringExtensions
    {
        /// <summary>
        /// Two-character cards with the separator between them: "AsKd" gives "As Kd".
        /// </summary>
        public static string SplitCards(this string cards, string separator)
        {
            return string.Join(separator, Enumerable.Range(0, cards.Length / 2).Select(i => cards.Substring(i * 2, 2)));
        }
    }
}
