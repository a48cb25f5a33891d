using System;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Writes hands to the handhistory table through one COPY, under an import number; the
    /// hands are stored once the writer is disposed.
    /// </summary>
    public class SaveHandLightServiceCopyIn : IDisposable
    {
        private readonly int _importNumber;
        private readonly NpgsqlConnection _connection;
        private readonly NpgsqlBinaryImporter _importer;

        public SaveHandLightServiceCopyIn(int importNumber)
        {
            _importNumber = importNumber;
            _connection = ConnectionProvider.GetConnection();
            _connection.Open();
            _importer = _connection.BeginBinaryImport("COPY handhistory (room_id, game_number, date_played, is_tourney, is_built, import_number, hh) FROM STDIN (FORMAT BINARY)");
        }

        /// <summary>
        /// The hand counts as built: import builds each hand it writes.
        /// </summary>
        public void Write(HandLightParseResult hand)
        {
            _importer.StartRow();
            _importer.Write((int) hand.Room, NpgsqlDbType.Integer);
            _importer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
            if (hand.DatePlayed == null)
                _importer.WriteNull();
            else
                _importer.Write(hand.DatePlayed.Value, NpgsqlDbType.Timestamp);
            _importer.Write(hand.IsTourney, NpgsqlDbType.Boolean);
            _importer.Write(true, NpgsqlDbType.Boolean);
            _importer.Write(_importNumber, NpgsqlDbType.Integer);
            _importer.Write(hand.HH.ToString(), NpgsqlDbType.Text);
        }

        public void Dispose()
        {
            using (_connection)
            using (_importer)
                _importer.Complete();
        }
    }
}
