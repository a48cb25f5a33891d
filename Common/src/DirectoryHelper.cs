using System.IO;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }

        /// <summary>
        /// The absolute path of the folder the file path is in.
        /// </summary>
        public static string GetDirectoryAbsolutePath(string filePath)
        {
            return Path.GetDirectoryName(Path.GetFullPath(filePath));
        }

        /// <summary>
        /// Deletes the directory with everything in it.
        /// </summary>
        public static void DeleteIfExists(string directory)
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }
    }
}
