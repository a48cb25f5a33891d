namespace ZenreVex.DataView.Reports
{
	/// <summary>
	/// The report filter in force and the file it was loaded from, if any.
	/// </summary>
	public interface IActiveReportFilterProvider
	{
		ReportFilter ActiveFilter { get; }
		string ActiveFilterFilePath { get; }
	}

	/// <summary>
	/// Writes and reads report filter files.
	/// </summary>
	public interface IReportFilterSaveLoad
	{
		void Save( ReportFilterFileInfo filter );
		ReportFilterFileInfo Load( string path );
	}
}
