namespace ZenreVex.Common
{
    /// <summary>
    /// Counts of saved hands and tournament summaries; both start at zero.
    /// </summary>
    public class HandsSaveResult
    {
        public int HandsSaved = 0;
        public int TournamentSummariesSaved = 0;
    }   
}
