using System;
using System.IO;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Moves imported hand history files into the archive folder.
    /// </summary>
    public class ArchiveService
    {
        /// <summary>
        /// The file keeps its name; a name already in the archive gets a number. An open stream
        /// on the file is closed first. Failures are logged when toLog is set.
        /// </summary>
        public void ArchiveFile(string file, string archiveDirectory, FileStream fs, bool toLog)
        {
            try
            {
                fs?.Dispose();
                Directory.CreateDirectory(archiveDirectory);
                var target = Path.Combine(archiveDirectory, Path.GetFileName(file));
                for (var i = 1; File.Exists(target); i++)
                    target = Path.Combine(archiveDirectory, Path.GetFileNameWithoutExtension(file) + " (" + i + ")" + Path.GetExtension(file));
                File.Move(file, target);
            }
            catch (Exception e)
            {
                if (toLog)
                    LogSessions.AutoImport.LogExceptionUnique("in ArchiveService.ArchiveFile " + file, e);
            }
        }
    }
}
