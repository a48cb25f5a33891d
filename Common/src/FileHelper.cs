using System.IO;
using System.Linq;

namespace Common
{
    public static class FileHelper
    {
        public static void RemoveIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// The path of a file with the same name in another directory.
        /// </summary>
        public static string GetFilePathInAnotherDir(string path, string directory)
        {
            return Path.Combine(directory, Path.GetFileName(path));
        }

        public static string GetDirFromPath(this string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// The file name with its extension, without the directory.
        /// </summary>
        public static string GetJustFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// Replaces each character that a file name can't hold (on Windows) with '_'.
        /// </summary>
        public static string ReplaceRestrictedCharsInFileName(string name)
        {
            var restricted = Path.GetInvalidFileNameChars().Union("\\/:*?\"<>|").ToArray();
            return new string(name.Select(c => restricted.Contains(c) ? '_' : c).ToArray());
        }
    }
}
