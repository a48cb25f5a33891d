namespace ZenreVex.Poker
{
    /// <summary>
    /// A tournament as its hands and summaries describe it: buy-in (rake included), structure,
    /// room.
    /// </summary>
    public class TournamentInfo
    {
        public long TournamentId;
        public Rooms Room;
        public string UniqueTournamentName;
        public double? BuyIn;
        public double? Rake;
        public Currencies Currency;
        public bool? IsMtt;
        public bool IsDoubleOrNothing;
        public bool HasBounty;
        public bool IsLimit;
        public bool IsOmaha;
        public int TableSize;
        public int TotalPlayers;
        public double? InitialStacksizeInBb;
    }
}
