/*
 * Carries a player's nickname, room and hand count, and gives the nickname as its character
 * string.
 */
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class PlayerStatisticsDataLight : IGetCharacterticString
    {
        public string Nickname { get; set; }

        public ZenreVex.Poker.Rooms Room { get; set; }

        /// <summary>
        /// Hand count
        /// </summary>
        public int Hands { get; set; }

        public string GetCharString(object obj)
        {
            // The argument is ignored; the result is always Nickname.
            return Nickname;
        }
    }
}
