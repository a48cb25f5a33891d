using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Gives the server and database that every database call of the program uses.
    /// </summary>
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }
        string DatabaseName { get; }
    }

    /// <summary>
    /// Holds the program's connection provider; set once the database is chosen.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider;

        public static NpgsqlConnection GetConnection()
        {
            return PgDatabaseHelper.GetConnection(IConnectionProvider.ServerConnection, IConnectionProvider.DatabaseName);
        }
    }
}
