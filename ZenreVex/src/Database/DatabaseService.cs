using System;
using System.Globalization;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's own database: its schema, the hands it holds and the values it keeps by key.
    /// </summary>
    public static class DatabaseService
    {
        public const string ImportNumberKey = "import_number";
        private const string BuiltKey = "database_built";
        private const string MinDatePlayedKey = "min_date_played";
        private const string MaxDatePlayedKey = "max_date_played";

        /// <summary>
        /// Every statement is IF NOT EXISTS, so running this on an existing database only adds
        /// missing tables and indexes. Existing tables are not altered. The unique index stores
        /// each game number once per room.
        /// </summary>
        private const string Schema = @"
CREATE TABLE IF NOT EXISTS key_values (key text PRIMARY KEY, value text);
CREATE TABLE IF NOT EXISTS handhistory (hh_id serial PRIMARY KEY, room_id integer NOT NULL, game_number bigint NOT NULL, date_played timestamp, is_tourney boolean NOT NULL DEFAULT false, is_built boolean NOT NULL DEFAULT false, import_number integer NOT NULL DEFAULT 0, hh text NOT NULL);
CREATE UNIQUE INDEX IF NOT EXISTS handhistory_room_game ON handhistory (room_id, game_number);
CREATE TABLE IF NOT EXISTS players (room_id integer NOT NULL, nickname text NOT NULL, vpip_cases integer NOT NULL DEFAULT 0, pfr_cases integer NOT NULL DEFAULT 0, vpip_opps integer NOT NULL DEFAULT 0, limp_cases integer NOT NULL DEFAULT 0, limp_opps integer NOT NULL DEFAULT 0, hands integer NOT NULL DEFAULT 0, PRIMARY KEY (room_id, nickname));
CREATE TABLE IF NOT EXISTS player_stats (room_id integer NOT NULL, nickname text NOT NULL, data bytea NOT NULL, report_data bytea, PRIMARY KEY (room_id, nickname));
CREATE TABLE IF NOT EXISTS tournaments (tournament_id bigint NOT NULL, room_id integer NOT NULL, info text NOT NULL, PRIMARY KEY (tournament_id, room_id));
CREATE TABLE IF NOT EXISTS tournament_summaries (tournament_id bigint NOT NULL, room_id integer NOT NULL, import_number integer NOT NULL DEFAULT 0, summary text NOT NULL, PRIMARY KEY (tournament_id, room_id));
CREATE TABLE IF NOT EXISTS reports (report_id integer PRIMARY KEY, header bytea, data bytea);
CREATE TABLE IF NOT EXISTS imported_files (file_path text PRIMARY KEY, last_write timestamp NOT NULL);";

        /// <summary>
        /// Creates the database with its schema; it counts as built only once the whole schema
        /// stands.
        /// </summary>
        public static void CreateDatabase(ServerConnection serverConnection, string databaseName)
        {
            // CREATE DATABASE runs from the postgres maintenance database. Doubling quotes keeps
            // any name a single identifier. It throws when the database already exists.
            using (var connection = PgDatabaseHelper.GetConnection(serverConnection, "postgres"))
            using (var command = new NpgsqlCommand("CREATE DATABASE \"" + databaseName.Replace("\"", "\"\"") + "\"", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            // The built marker is written last, so a failure partway leaves the database counted
            // as not built.
            BuildDatabase(serverConnection, databaseName);
        }

        /// <summary>
        /// Builds the schema in a database that is not built yet; it then counts as built.
        /// </summary>
        public static void BuildDatabase(ServerConnection serverConnection, string databaseName)
        {
            using (var connection = PgDatabaseHelper.GetConnection(serverConnection, databaseName))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(Schema, connection))
                    command.ExecuteNonQuery();
                // This is a plain INSERT: on a database already marked built, the primary key
                // makes it throw. UpdateDatabase upserts the marker instead.
                using (var command = new NpgsqlCommand("INSERT INTO key_values (key, value) VALUES (@key, '1')", connection))
                {
                    command.Parameters.AddWithValue("key", BuiltKey);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// True when the database was created to the end.
        /// </summary>
        public static bool IsBuilt(ServerConnection serverConnection, string databaseName)
        {
            using (var connection = PgDatabaseHelper.GetConnection(serverConnection, databaseName))
            {
                connection.Open();
                // The table is checked first because reading a missing key_values table would
                // raise an error instead of giving false.
                using (var command = new NpgsqlCommand("SELECT to_regclass('key_values') IS NOT NULL", connection))
                    if (!(bool) command.ExecuteScalar())
                        return false;
                using (var command = new NpgsqlCommand("SELECT count(*) FROM key_values WHERE key = @key", connection))
                {
                    command.Parameters.AddWithValue("key", BuiltKey);
                    // count(*) comes back as bigint, hence long.
                    return (long) command.ExecuteScalar() > 0;
                }
            }
        }

        /// <summary>
        /// Failure is logged and returned as false, never thrown.
        /// </summary>
        public static bool TryConnect()
        {
            try
            {
                using (var connection = PgDatabaseHelper.GetConnection(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName))
                    connection.Open();
                return true;
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException("Can't connect to " + ConfigDbServer.I.DatabaseName, e);
                return false;
            }
        }

        /// <summary>
        /// True when the configured database holds this program's schema.
        /// </summary>
        public static bool VerifyDatabase()
        {
            return IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
        }

        /// <summary>
        /// Adds what the schema lacks to the program's database, which then counts as built.
        /// </summary>
        public static void UpdateDatabase()
        {
            Schema.ExecuteNonQuery();
            SetValue(BuiltKey, "1");
        }

        public static int GetHandsCount()
        {
            return "SELECT count(*) FROM handhistory".ExecuteInt();
        }

        public static int GetBuiltHandsCount()
        {
            return "SELECT count(*) FROM handhistory WHERE is_built".ExecuteInt();
        }

        public static bool DatabaseContainsHand(long gameNumber, Rooms room)
        {
            using (var connection = ConnectionProvider.GetConnection())
            using (var command = new NpgsqlCommand("SELECT count(*) FROM handhistory WHERE room_id = @room AND game_number = @number", connection))
            {
                command.Parameters.AddWithValue("room", (int) room);
                command.Parameters.AddWithValue("number", gameNumber);
                connection.Open();
                return (long) command.ExecuteScalar() > 0;
            }
        }

        /// <summary>
        /// Starts a new import: the hands it writes are stored under the number returned.
        /// </summary>
        public static int NextImportNumber()
        {
            // A missing or non-numeric value reads as 0, so the first import gets number 1.
            var number = GetIntValue(ImportNumberKey) + 1;
            SetValue(ImportNumberKey, number.ToString(CultureInfo.InvariantCulture));
            return number;
        }

        /// <summary>
        /// 0 for a key with no value.
        /// </summary>
        public static int GetIntValue(string key)
        {
            return int.TryParse(GetValue(key), out var value) ? value : 0;
        }

        /// <summary>
        /// DateTime.MaxValue until a dated hand is imported.
        /// </summary>
        public static DateTime MinDatePlayed
        {
            // MaxValue as the empty value means any real date compares as earlier.
            get { return GetDate(MinDatePlayedKey) ?? DateTime.MaxValue; }
            // The round-trip format, parsed back with RoundtripKind, keeps the DateTimeKind.
            set { SetValue(MinDatePlayedKey, value.ToString("o", CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// DateTime.MinValue until a dated hand is imported.
        /// </summary>
        public static DateTime MaxDatePlayed
        {
            get { return GetDate(MaxDatePlayedKey) ?? DateTime.MinValue; }
            set { SetValue(MaxDatePlayedKey, value.ToString("o", CultureInfo.InvariantCulture)); }
        }

        private static DateTime? GetDate(string key)
        {
            return DateTime.TryParse(GetValue(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value) ? value : (DateTime?) null;
        }

        private static string GetValue(string key)
        {
            using (var connection = ConnectionProvider.GetConnection())
            using (var command = new NpgsqlCommand("SELECT value FROM key_values WHERE key = @key", connection))
            {
                command.Parameters.AddWithValue("key", key);
                connection.Open();
                // Both a missing key and a NULL value give null here.
                return command.ExecuteScalar() as string;
            }
        }

        /// <summary>
        /// This is an upsert, so the last write for a key wins.
        /// </summary>
        private static void SetValue(string key, string value)
        {
            "INSERT INTO key_values (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = excluded.value"
                .ExecuteNonQuery(new NpgsqlParameter("key", key), new NpgsqlParameter("value", value));
        }
    }
}
