using System.Collections.Generic;
using System.Text;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// Reads what import needs of a hand history.
    /// </summary>
    public static class ParseLightHelper
    {
        /// <summary>
        /// Null for text that can't be read as a hand.
        /// </summary>
        public static HandLightParseResult ParseLightOrCatch(string hh, IRegHelper regHelper, IEnumerable<GameTypeOption> gameTypeOptions)
        {
            var hand = Hand.FromHandHistory(hh, regHelper, gameTypeOptions, null, false);
            return hand == null ? null : HandLightParseResult.FromLiveHand(hand, new StringBuilder(hh));
        }
    }
}
