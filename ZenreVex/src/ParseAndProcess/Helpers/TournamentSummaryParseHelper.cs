using System.Globalization;
using System.Text.RegularExpressions;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// Reads a tournament summary file: its first line names the room and the tournament.
    /// </summary>
    public static class TournamentSummaryParseHelper
    {
        private static readonly Regex Header = new Regex(@"^\s*PokerStars Tournament #(\d+)");

        /// <summary>
        /// Null for text that isn't a tournament summary.
        /// </summary>
        /// <param name="room">The room, when the text doesn't tell it.</param>
        public static TournamentSummaryParseData ParseOrCatch(string content, Rooms? room)
        {
            var match = content == null ? Match.Empty : Header.Match(content);
            if (!match.Success || !long.TryParse(match.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out var id))
                return null;

            return new TournamentSummaryParseData { TournamentId = id, Room = room ?? Rooms.PokerStars };
        }
    }
}
