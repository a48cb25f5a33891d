/*
 * Thin layer over an IReportFilterSaveLoad: Get loads a file's filter info, while Save wraps a
 * filter and path in a new ReportFilterFileInfo, writes it, and returns that wrapper.
 */
using System.Collections.Generic;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterFileInfoRepository
	{
		readonly IReportFilterSaveLoad saveLoad;

		public Dictionary<string, ReportFilterFileInfo> FileInfos;

		object someLock;

		public ReportFilterFileInfoRepository( IReportFilterSaveLoad saveLoad )
		{
			this.saveLoad = saveLoad;
			FileInfos = new Dictionary<string, ReportFilterFileInfo>();
			someLock = new object();
		}

		public ReportFilterFileInfo Get( string path ) => saveLoad.Load( path );

		public ReportFilterFileInfo Save( string path, ReportFilter filter )
		{
			var fileInfo = new ReportFilterFileInfo { Filter = filter, FileName = path };
			saveLoad.Save( fileInfo );
			return fileInfo;
		}
	}
}
