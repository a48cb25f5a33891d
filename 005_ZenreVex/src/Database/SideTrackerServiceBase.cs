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

        public abstract string UniqueTable { get; }

        public NpgsqlConnection GetConnection()
        {
            return PgDatabaseHelper.GetConnection(ServerConnection, DatabaseName);
        }
    }
}
