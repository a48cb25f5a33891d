using System.Collections.Generic;
using System.Linq;
using System.IO;
using Common;
using Npgsql;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// Database-level operations on a PostgreSQL server: listing, sizing and dropping databases,
    /// and the large objects of the program's database.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string databaseName, ServerConnection serverConnection)
        {
            // The check connects to the postgres database because the one asked about may not
            // exist.
            using (var connection = GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("select count(*) from pg_database where datname = @name", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("name", databaseName);
                return (long) command.ExecuteScalar() > 0;
            }
        }

        public static string GetVersion()
        {
            return "select version()".ExecuteQuery(dr => dr.GetString(0)).First();
        }

        /// <summary>
        /// Stores the object as a large object and gives its id.
        /// </summary>
        public static uint SerializeLargeObect<T>(T obj)
        {
            // Id 0 lets the server choose the oid. The id is also recorded in large_objects, and
            // DeleteLargeObject removes both.
            var id = "select lo_from_bytea(0, @data)".ExecuteQuery(dr => dr.GetFieldValue<uint>(0), null, new NpgsqlParameter("data", obj.SerializeToBytes())).First();
            "insert into large_objects (lo_id) values (@id)".ExecuteNonQuery(new NpgsqlParameter("id", NpgsqlTypes.NpgsqlDbType.Oid) { Value = id });
            return id;
        }

        public static T DeserializeLargeObject<T>(uint id)
        {
            // lo_get raises an error for an id with no large object.
            var data = "select lo_get(@id)".ExecuteQuery(dr => (byte[]) dr[0], null, new NpgsqlParameter("id", NpgsqlTypes.NpgsqlDbType.Oid) { Value = id }).First();
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }

        public static void DeleteLargeObject(uint id)
        {
            "select lo_unlink(@id); delete from large_objects where lo_id = @id".ExecuteNonQuery(new NpgsqlParameter("id", NpgsqlTypes.NpgsqlDbType.Oid) { Value = id });
        }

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
                // The text is the server's readable size, such as "12 MB".
                return (string) command.ExecuteScalar();
            }
        }

        public static void DropDatabase(ServerConnection serverConnection, string databaseName)
        {
            // Clearing this process's pools closes idle connections that would keep the database
            // in use. WITH (FORCE) ends other sessions.
            NpgsqlConnection.ClearAllPools();
            using (var connection = GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("drop database if exists \"" + databaseName.Replace("\"", "\"\"") + "\" with (force)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection is returned unopened. The caller opens and disposes it.
        /// </summary>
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
