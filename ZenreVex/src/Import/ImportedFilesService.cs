using System;
using System.IO;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.Import
{
    /// <summary>
    /// Remembers the files whose hands were all imported, with their last write time: a file
    /// written again counts as not imported. The database keeps times to the microsecond.
    /// </summary>
    public static class ImportedFilesService
    {
        /// <summary>
        /// False also when the check fails.
        /// </summary>
        public static bool IsFileImportedOrCatch(string file, bool toLog)
        {
            try
            {
                return "SELECT last_write FROM imported_files WHERE file_path = @path"
                    .ExecuteQuery(dr => dr.GetDateTime(0), null, new NpgsqlParameter("path", file))
                    .Any(x => Math.Abs((x - File.GetLastWriteTime(file)).Ticks) < TimeSpan.TicksPerMillisecond / 1000);
            }
            catch (Exception e)
            {
                if (toLog)
                    LogSessions.AutoImport.LogExceptionUnique("in ImportedFilesService.IsFileImportedOrCatch", e);
                return false;
            }
        }

        public static void MarkFileAsImported(string file)
        {
            "INSERT INTO imported_files (file_path, last_write) VALUES (@path, @time) ON CONFLICT (file_path) DO UPDATE SET last_write = excluded.last_write"
                .ExecuteNonQuery(new NpgsqlParameter("path", file), new NpgsqlParameter("time", NpgsqlDbType.Timestamp) { Value = File.GetLastWriteTime(file) });
        }
    }
}
