using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ConvertFrom2_0Lib
{
	/// <summary>
	/// Reads every old file of one extension in a directory and hands each object to a conversion;
	/// a converted file is deleted, one that fails is logged and kept.
	/// </summary>
	public static class RefactoredObjectConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ConvertAll<T>(string directory, string extension, Action<T> convert, bool deleteDirectory, ISaveLoadObjectService loadService)
		{
			if (!Directory.Exists(directory))
				return;
			foreach (var file in Directory.GetFiles(directory, "*" + extension))
			{
				try
				{
					convert(loadService.LoadObject<T>(file));
					File.Delete(file);
				}
				catch (Exception exc)
				{
					LogSessions.Main.LogException($"Error when convert {typeof(T)} from \n{file}", exc);
				}
			}
			if (deleteDirectory)
				DirectoryHelper.DeleteIfExists(directory);
		}
	}
}
