using Common;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Registers the data views' services at startup: the report filter files and the caches the
	/// statistics views share.
	/// </summary>
	public class DataViewModule
	{
		public void Initialize()
		{
			Workflow.RegisterInstance(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
			Workflow.RegisterInstance(new PreflopChartsDetectionManager());
			Workflow.RegisterInstance(new ImageCache());
			Workflow.RegisterInstance(new BadgesCache());
		}
	}
}
