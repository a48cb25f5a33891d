using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Runs a query on the given connection, or on the program's database when none is given;
    /// the connection is opened and disposed here.
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary>
        /// The first value of the first row, 0 when there is none.
        /// </summary>
        public static int ExecuteInt(this string query, NpgsqlConnection connection = null)
        {
            using (connection = connection ?? ConnectionProvider.GetConnection())
            using (var command = new NpgsqlCommand(query, connection))
            {
                connection.Open();
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Reads every row of every result set the query gives.
        /// </summary>
        public static IEnumerable<T> ExecuteQuery<T>(this string query, Func<NpgsqlDataReader, T> read, NpgsqlConnection connection = null, params NpgsqlParameter[] parameters)
        {
            using (connection = connection ?? ConnectionProvider.GetConnection())
            using (var command = new NpgsqlCommand(query, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                using (var reader = command.ExecuteReader())
                    do
                        while (reader.Read())
                            yield return read(reader);
                    while (reader.NextResult());
            }
        }

        public static int ExecuteNonQuery(this string query, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.GetConnection())
            using (var command = new NpgsqlCommand(query, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Doubles the quotes, so the text can stand inside a quoted SQL literal.
        /// </summary>
        public static string ReplacePgChars(this string text)
        {
            return text.Replace("'", "''");
        }
    }
}
