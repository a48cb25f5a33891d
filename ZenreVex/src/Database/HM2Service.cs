/*
 * Supplies the same side-tracker queries as HM1Service, but for a layout keyed by handhistory_id,
 * where the hand timestamp is stored in handhistories itself.
 */
using System;
using Common;

namespace ZenreVex.Database
{
    public class HM2Service:SideTrackerServiceBase
    {
        public HM2Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable
        {
            get { return "tooltips"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            return QueryExtensions.ExecuteInt("select handhistory_id from handhistories order by handhistory_id desc limit 1", GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            // Uses the same half-open range: a last imported id of 10 and a latest id of 15 give
            // ids 11 to 15.
            return string.Format("select handhistory from handhistories where {0} < handhistory_id  and handhistory_id <= {1}", lastImportedHandId, lastHandIdInDatabase);
        }

        protected override string GetAllHandsQuery()
        {
            return "select handhistory from handhistories";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // No join is needed, since handtimestamp is a column of handhistories.
            return "select handhistory from handhistories where handtimestamp >= timestamp '" + minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss) + "'";
        }
    }
}
