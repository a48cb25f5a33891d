/*
 * Reads new and historical hand texts from a database that splits hands into cash and tournament
 * tables, each with its own id sequence. It overrides GetNewHands and keeps a separate last-seen
 * id for each table in two fields, so the base class's single-id members throw
 * NotSupportedException. Each pass through GetNewHands yields the hands added since the previous
 * pass and then advances both marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using Npgsql;

namespace ZenreVex.Database
{
    public class PT4Service:SideTrackerServiceBase
    {
        /// <summary>
        /// Holds the highest id seen on the previous GetNewHands pass. It is zero until the first
        /// pass, which only records a baseline and yields nothing.
        /// </summary>
        private int lastAvailableCashHandId;
        private int lastAvailableTournamentHandId;

        public PT4Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable
        {
            get { return "cash_cache"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As an iterator, its body runs only while the caller enumerates. Each field advances only
        /// after that table's hands are yielded, so stopping early leaves any mark not yet reached
        /// unchanged.
        /// </summary>
        public override IEnumerable<string> GetNewHands()
        {
            int lastAvailableCash = GetLastAvailableCashHandIdInDatabase();

            // If the stored mark is more than 50 above the current maximum, only a warning is
            // logged and the mark is reset below. With a stored 200 and a current 120 the gap is
            // 80, so nothing is read; with a stored 100 and a current 120, ids 101 to 120 are
            // read.
            if (lastAvailableCashHandId - lastAvailableCash > 50)
            {
                LogSessions.AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Level.Warning);
            }
            else if (lastAvailableCashHandId > 0)
            {
                var query = string.Format("select history from cash_hand_histories where id_hand > {0} and id_hand <= {1}", lastAvailableCashHandId, lastAvailableCash);
                foreach (var hand in QueryExtensions.ExecuteQuery<string>(query, dr => dr[0].ToString(), GetConnection()))
                {
                    yield return hand;
                }
            }

            // The mark is set even when nothing was read, so the first pass or a reset becomes the
            // new baseline.
            lastAvailableCashHandId = lastAvailableCash;


            int lastAvailableTournament = GetLastTournamentHandIdInDatabase();

            if (lastAvailableTournamentHandId - lastAvailableTournament > 50)
            {
                LogSessions.AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Level.Warning);
            }
            else if (lastAvailableTournamentHandId > 0)
            {
                var query = string.Format("select history from tourney_hand_histories where id_hand > {0} and id_hand <= {1}", lastAvailableTournamentHandId, lastAvailableTournament);
                foreach (var hand in QueryExtensions.ExecuteQuery<string>(query, dr => dr[0].ToString(), GetConnection()))
                {
                    yield return hand;
                }
            }

            lastAvailableTournamentHandId = lastAvailableTournament;
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            throw new NotSupportedException();
        }

        private int GetLastAvailableCashHandIdInDatabase()
        {
            return QueryExtensions.ExecuteInt("select id_hand from cash_hand_histories order by id_hand desc limit 1", GetConnection());
        }

        private int GetLastTournamentHandIdInDatabase()
        {
            return QueryExtensions.ExecuteInt("select id_hand from tourney_hand_histories order by id_hand desc limit 1", GetConnection());
        }

        protected override string GetAllHandsQuery()
        {
            // Two statements in one batch: cash hands, then tournament hands.
            return @"select history from cash_hand_histories; select history from tourney_hand_histories";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // Filters each table by date_played from its summary table, joined on id_hand, and
            // formats the date with the invariant culture.
            return string.Format(@"
SELECT 
  cash_hand_histories.history
FROM 
  public.cash_hand_histories, 
  public.cash_hand_summary
WHERE 
  cash_hand_histories.id_hand = cash_hand_summary.id_hand AND
  cash_hand_summary.date_played >= timestamp '{0}';

SELECT 
  tourney_hand_histories.history
FROM 
  public.tourney_hand_histories, 
  public.tourney_hand_summary
WHERE 
  tourney_hand_histories.id_hand = tourney_hand_summary.id_hand AND
  tourney_hand_summary.date_played >= timestamp '{0}';", minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
