using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The tournament summaries counted in the statistics in this run.
    /// </summary>
    public class ProcessedSummariesProvider
    {
        private readonly HashSet<(long, Rooms)> _processed = new HashSet<(long, Rooms)>();

        /// <summary>
        /// False when the summary was already processed.
        /// </summary>
        public bool Add(long tournamentId, Rooms room)
        {
            lock (_processed)
                return _processed.Add((tournamentId, room));
        }
    }
}
