/*
 * Writes and reads report filter files through SaveLoadObjectProto, creating the target directory
 * before each save.
 */
using System;
using System.IO;
using Common;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterSaveLoad : IReportFilterSaveLoad
	{
		public void Save( ReportFilterFileInfo filter )
		{
			if ( filter == null )
				throw new ArgumentNullException( nameof(filter) );

			// The file name doubles as the save target, so an empty or whitespace name is rejected
			// instead of being written.
			if ( string.IsNullOrWhiteSpace( filter.FileName ) )
				throw new ArgumentException( "ReportFilterFileInfo should have FileName until it can be saved" );

			DirectoryHelper.CreateIfNotExists( DirectoryHelper.GetDirectoryAbsolutePath( filter.FileName ) );
			new SaveLoadObjectProto().TrySaveObject( filter.FileName, filter.Filter );
		}
		public ReportFilterFileInfo Load( string path )
		{
			if ( path == null )
				throw new ArgumentNullException( nameof(path) );

			// A missing file and a null load result both yield null rather than an exception, so
			// callers must handle null.
			if ( !File.Exists( path ) )
				return null;

			var filter = new SaveLoadObjectProto().TryLoadObject<ReportFilter>( path );
			if ( filter == null )
				return null;

			return new ReportFilterFileInfo { Filter = filter, FileName = path };
		}
	}
}
