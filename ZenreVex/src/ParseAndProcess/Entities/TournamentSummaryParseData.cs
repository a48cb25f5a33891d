using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Entities
{
    /// <summary>
    /// What a tournament summary file says of its tournament.
    /// </summary>
    public class TournamentSummaryParseData
    {
        public long TournamentId;
        public Rooms Room;
    }
}
