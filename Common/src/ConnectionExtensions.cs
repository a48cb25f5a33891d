/*
 * Opens Npgsql connections from a ServerConnection, whose ToString supplies the connection-string
 * pairs to which a database name is appended.
 */
using Npgsql;
using System;

namespace Common
{
    public static class ConnectionExtensions
    {
        public static bool TryOpen(this ServerConnection sc)
        {
            try
            {
                // Opens and immediately disposes a connection; any exception means false.
                using (Open(sc))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static NpgsqlConnection Open(this ServerConnection sc)
        {
            return Open(sc, "postgres");
        }

        public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
        {
            try
            {
                NpgsqlConnection connection = new NpgsqlConnection(sc + "Database=" + dbName);
                connection.Open();
                // The caller owns the open connection and must dispose it.
                return connection;
            }
            catch (Exception e)
            {
                // Any failure, including a bad setting, is rewrapped with the original as
                // InnerException.
                throw new InvalidOperationException("Failed to open database connection. Please, check your PostgreSQL database settings and reboot your computer.", e);
            }
        }
    }
}
