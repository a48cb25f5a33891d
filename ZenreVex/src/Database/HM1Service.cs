/*
 * Supplies the SQL that the side-tracker base class runs for this database layout. Hand text sits
 * in handhistories, keyed by pokerhand_id, and play times sit in pokerhands.
 */
using System;
using Common;

namespace ZenreVex.Database
{
    public class HM1Service:SideTrackerServiceBase
    {
        public HM1Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable
        {
            get { return "holecards"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            // Sorting descending with limit 1 yields the highest pokerhand_id, which is the upper
            // bound later passed to GetNewHandsQuery.
            return QueryExtensions.ExecuteInt("select pokerhand_id from handhistories order by pokerhand_id desc limit 1", GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            // Selects the half-open range above the last imported id, up to and including the
            // latest one; for 500 and 520 it returns ids 501 to 520.
            return string.Format("select handhistory from handhistories where {0} < pokerhand_id  and pokerhand_id <= {1}", lastImportedHandId, lastHandIdInDatabase);
        }

        protected override string GetAllHandsQuery()
        {
            return "select handhistory from handhistories";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // Joins to pokerhands on pokerhand_id because the play time is kept there, not in
            // handhistories.
            return string.Format(@"SELECT 
                                      handhistories.handhistory
                                    FROM 
                                      public.handhistories, 
                                      public.pokerhands
                                    WHERE 
                                      handhistories.pokerhand_id = pokerhands.pokerhand_id AND
                                      pokerhands.handtimestamp >= timestamp '{0}';", minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss));
        }
    }
}
