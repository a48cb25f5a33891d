using System;
using System.Collections.Generic;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from another tracker's PostgreSQL database; each kind of tracker is
    /// known by a table only its database holds.
    /// </summary>
    public abstract class SideTrackerServiceBase
    {
        protected readonly string DatabaseName;
        protected readonly ServerConnection ServerConnection;

        protected SideTrackerServiceBase(string databaseName, ServerConnection serverConnection)
        {
            DatabaseName = databaseName;
            ServerConnection = serverConnection;
        }

        private int lastImportedHandId;

        public abstract string UniqueTable { get; }

        public abstract int GetLastHandIdInDatabase();

        protected abstract string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase);

        protected abstract string GetAllHandsQuery();

        protected abstract string GetAllHandsQuery(DateTime minDatePlayed);

        /// <summary>
        /// Hands added since the last call; the first call only takes the newest id as the
        /// starting point.
        /// </summary>
        public virtual IEnumerable<string> GetNewHands()
        {
            var lastHandIdInDatabase = GetLastHandIdInDatabase();

            if (lastImportedHandId > 0 && lastImportedHandId < lastHandIdInDatabase)
                foreach (var hand in GetNewHandsQuery(lastImportedHandId, lastHandIdInDatabase).ExecuteQuery(dr => dr[0].ToString(), GetConnection()))
                    yield return hand;

            lastImportedHandId = lastHandIdInDatabase;
        }

        public NpgsqlConnection GetConnection()
        {
            return PgDatabaseHelper.GetConnection(ServerConnection, DatabaseName);
        }
    }
}
