/*
 * Treats a file as hand history when its name ends in .txt or .xml, matched case-sensitively.
 */
namespace ZenreVex.Import.Providers.HandsFromFiles
{
    public class HandHistoryFilesHelper
    {
        public static bool HasHandHistoryFileExtension(string file)
        {
            return file.EndsWith(".txt") || file.EndsWith(".xml");
        }
    }
}
