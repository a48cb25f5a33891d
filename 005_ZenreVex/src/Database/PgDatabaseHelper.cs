using System.Collections.Generic;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Database-level operations on a PostgreSQL server: listing, sizing and dropping databases.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static List<string> GetAllDatabases(ServerConnection serverConnection)
        {
            var databases = new List<string>();
            using (var connection = GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("select datname from pg_database where not datistemplate and datname <> 'postgres' order by datname", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        databases.Add(reader.GetString(0));
            }
            return databases;
        }

        public static string GetDatabaseSizeString(ServerConnection serverConnection, string databaseName)
        {
            using (var connection = GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("select pg_size_pretty(pg_database_size(@name))", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("name", databaseName);
                return (string) command.ExecuteScalar();
            }
        }

        public static void DropDatabase(ServerConnection serverConnection, string databaseName)
        {
            NpgsqlConnection.ClearAllPools();
            using (var connection = GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("drop database if exists \"" + databaseName.Replace("\"", "\"\"") + "\" with (force)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        internal static NpgsqlConnection GetConnection(ServerConnection serverConnection, string databaseName)
        {
            return new NpgsqlConnection(new NpgsqlConnectionStringBuilder
            {
                Host = serverConnection.Host,
                Port = serverConnection.Port,
                Username = serverConnection.User,
                Password = serverConnection.Password,
                Database = databaseName
            }.ConnectionString);
        }
    }
}
