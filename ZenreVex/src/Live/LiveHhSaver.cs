/*
 * Writes each live hand history as text under Directory, in a room/year/month/day folder tree with
 * one file per table, appending when the file already exists.
 */
using System;
using System.IO;
using Common;

namespace ZenreVex.Live {
  public class LiveHhSaver : JalriVo.LiveActions.ILiveHandsSaver {
    public String Directory;

    /// <summary>
    /// Saves Hand History in file system.
    /// </summary>
    public void SaveLiveHh(String hh, DateTime datePlayer, String tableName, String roomName) {
      String path = Path.Combine(Directory, CreateHhPath(hh, datePlayer, tableName, roomName));

      DirectoryHelper.CreateIfNotExists(path.GetDirFromPath());
      if (File.Exists(path)) {
        // Two newlines keep hands apart inside one table file, while the first hand in a new file
        // gets no leading separator.
        File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
      }
      else {
        File.AppendAllText(path, hh);
      }
    }

    private static String CreateHhPath(String hh, DateTime datePlayer, String tableName, String roomName) {
      // Month and day are not zero-padded, so month 3 becomes folder "3" rather than "03".
      return Path.Combine(ToPathPart(roomName), datePlayer.Year.ToString(), datePlayer.Month.ToString(), datePlayer.Day.ToString(), ToPathPart(tableName) + ".txt");
    }

    private static String ToPathPart(String name) {
      // Null or empty names are returned unchanged.
      if (string.IsNullOrEmpty(name)) return name;
      foreach (char c in Path.GetInvalidFileNameChars()) {
        name = name.Replace(c, '_');
      }
      // A name made only of dots and spaces, such as "..", would act as a relative path segment,
      // so its dots become underscores.
      if (name.Trim('.', ' ').Length == 0) {
        name = name.Replace('.', '_');
      }
      return name;
    }
  }
}
