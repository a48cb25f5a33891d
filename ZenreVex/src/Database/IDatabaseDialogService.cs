using System.Windows;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Asks the user for a PostgreSQL server and a database on it; null when cancelled.
    /// </summary>
    public interface IDatabaseDialogService
    {
        DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseTypes, string databaseName, bool showPostgresButton, bool showFileButton, Window owner = null);
    }

    /// <summary>
    /// The server and database chosen in a database dialog.
    /// </summary>
    public class DatabaseDialogResult
    {
        public ServerConnection ServerConnection;
        public string DatabaseName;
    }
}
