using System;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Allows to filter hands of one specific player.
    /// </summary>
    public class ReportFilterHelper
    {
        /// <summary>
        /// Filter applied to hands.
        /// </summary>
        public ReportFilter ReportFilter { get; set; }

        private readonly bool _isTournament;

        /// <summary>
        /// Global player statistic data.
        /// </summary>
        private readonly PlayerStatisticsData _globalStatisticsData;

        /// <summary>
        /// Skip tracking of session time and the session length check.
        /// </summary>
        private bool _forceTimePlayed;

        /// <summary>
        /// Skip the rebuys check.
        /// </summary>
        private bool _forceCashSpinAndGo;

        /// <summary>
        /// Skip the <see cref="TournamentInfo"/> check.
        /// </summary>
        private bool _forceTournaments;

        /// <summary>
        /// For tournament checks.
        /// </summary>
        private TournamentInfoRepository _tournamentRepo;

        /// <summary>
        /// Time played in the current session.
        /// </summary>
        private TimeSpan _timePlayed;

        /// <summary>
        /// Time of the last played hand.
        /// </summary>
        private DateTime _lastDate;

        /// <summary>
        /// Checks that the filter leaves at their defaults are skipped.
        /// </summary>
        public ReportFilterHelper(ReportFilter reportFilter, bool isTournament, PlayerStatisticsData globalStatisticsData)
        {
            ReportFilter = reportFilter;
            _isTournament = isTournament;
            _globalStatisticsData = globalStatisticsData;
            _forceTimePlayed = reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.IsZeroToInf;
            _forceCashSpinAndGo = reportFilter.IsRebuysRangeDefault;
            _forceTournaments = reportFilter.TournamentInfoFilter.HitsAllHands();
            _tournamentRepo = global::Common.Workflow.Get<TournamentInfoRepository>();
        }

        /// <summary>
        /// Process hand and define if it is allowed by filter.
        /// </summary>
        public bool ProcessReportHandData(ReportHandData data)
        {
            // Session time is tracked before any filter check, so hands that are later rejected
            // still advance the session clock.
            if (!_forceTimePlayed)
            {
                // A gap longer than the inactivity limit starts a new session; the first hand
                // after a reset counts as zero minutes played.
                if (data.Date - _lastDate > SessionsHelper.MaxInactiveIntervalInSession)
                    _timePlayed = new TimeSpan();
                else
                    _timePlayed += data.Date - _lastDate;

                _lastDate = data.Date;
            }

            // Cash hands skip the rebuy and tournament checks entirely.
            if (!_isTournament)
            {
                return ReportFilter.ReportHandDataFilter.Hits(data) && (_forceTimePlayed || ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_timePlayed.TotalMinutes));
            }

            if (!_forceCashSpinAndGo)
            {
                Range rebuysRange = ReportFilter.RebuysRange;
                // A tournament with no summary counts as zero rebuys, so it passes only when the
                // rebuy range includes 0.
                PlayerTournamentSummary summary = _globalStatisticsData.TournamentSummaries.GetSummary(data.TournamentId);
                int num = (summary != null) ? summary.RebuysCount : 0;
                if (!rebuysRange.Contains(num, 0.0))
                {
                    return false;
                }
            }
            if (!_forceTournaments)
            {
                // A tournament missing from the repository is always rejected unless the
                // tournament check is forced off.
                var tournamentInfo = _tournamentRepo.Get(data.TournamentId);
                if (tournamentInfo == null || !ReportFilter.TournamentInfoFilter.Hits(tournamentInfo))
                    return false;
            }
            if (!ReportFilter.ReportHandDataFilter.Hits(data))
                return false;

            // Session length is checked last, against the time played before this hand.
            if (!_forceTimePlayed)
                return ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_timePlayed.TotalMinutes);

            return true;
        }
    }
}
