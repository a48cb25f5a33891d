using System;
using System.IO;
using System.Linq;


namespace ZenreVex
{
	public class DatabaseLogFilesHelper
	{
		public static string GetLogFileName()
		{
			// Slashes and colons from the "g" date format are replaced so the timestamp can sit in
			// a file name.
			return $"{Environment.CurrentDirectory}\\logs\\pgsqllog_{DateTime.Now.ToString("g").Replace("/", "_").Replace(":", "_")}.txt";
		}

		public static void RemoverExpiredLogFiles()
		{
			var logsDirectory = string.Format("{0}\\logs", Environment.CurrentDirectory);

			// Only "pgsqllog_" files, in any subfolder, created more than two days ago are
			// deleted.
			if (Directory.Exists(logsDirectory))
				Directory.GetFiles( logsDirectory, "*", SearchOption.AllDirectories ).Where( x => x.Contains( "pgsqllog_" ) ).Where( file => File.GetCreationTime( file ) < DateTime.Now.AddDays( -2 ) ).ToList().ForEach( File.Delete );
		}
	}
}
