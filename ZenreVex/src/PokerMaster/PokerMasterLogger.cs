using CalsaLia.PokerMasterCore.Services;
using Common;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Writes the PokerMaster core's log lines to a log session.
    /// </summary>
    public class PokerMasterLogger : ILoggerPM
    {
        private readonly SessionAdvanced _session;

        public PokerMasterLogger(SessionAdvanced session)
        {
            _session = session;
        }

        public void LogWarning(string message) => _session?.LogWarning(message);

        public void LogMessage(string message) => _session?.LogMessage(message);
    }
}
