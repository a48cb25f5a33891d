using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import
{
    /// <summary>
    /// Finds hand history files in a folder and reads the hands of a file.
    /// </summary>
    public static class HandsFromFilesProvider
    {
        private static readonly Regex HandStart = new Regex(@"^(?=PokerStars |Game started at:|#Game No)", RegexOptions.Multiline);

        /// <summary>
        /// The hand history files under the folder, its subfolders included, except those of TempData.
        /// </summary>
        public static IEnumerable<string> GetHhFilesExcludingTempData(string directory)
        {
            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
                .Where(x => HandHistoryFilesHelper.HasHandHistoryFileExtension(x) && !AutoImportHelper.IsFileContainsTempData(x));
        }

        /// <summary>
        /// Each hand of the file that can be read; a hand starts at its room's first line.
        /// </summary>
        public static IEnumerable<HandLightParseResult> GetHandsLightFromFile(string file)
        {
            return HandStart.Split(File.ReadAllText(file))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => ParseLightHelper.ParseLightOrCatch(x.Trim(), null, null))
                .Where(x => x != null);
        }
    }
}
