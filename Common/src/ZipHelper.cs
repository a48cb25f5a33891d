/*
 * Extracts every entry of a zip archive with Ionic.Zip into a directory, creating the directory
 * first and overwriting files already there without asking.
 */
using System.Runtime.CompilerServices;
using Ionic.Zip;

namespace Common
{
	public class ZipHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Extract(string file, string destinationDirectory)
		{
			using (ZipFile archive = ZipFile.Read(file))
			{
				DirectoryHelper.CreateIfNotExists(destinationDirectory);
				archive.ExtractAll(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
			}
		}
	}
}
