/*
 * Progress callbacks for a range report build in four phases: finding players, saving, loading
 * data and calculating stats. HandsToProcess is write-only; HandsProcessed can be read back.
 */
namespace ZenreVex.RangeResearch
{
	public interface IRangeReportBuildObserver
	{
		int HandsToProcess { set; }
		int HandsProcessed { get; set; }

		void OnFindingPlayersStarted();
		void OnFindingPlayersCompleted();
		void OnFindingPlayerProcessed();
		void OnPlayerFound();

		void OnSavingStarted();
		void OnSavingCompleted();

		void OnLoadingDataStarted();
		void OnPlayersDataLoaded();
		void OnLoadingDataCompleted();

		void OnCalculatingStatsStarted();
		void OnCalculatingStatsCompleted();
		void OnStatCaseOppsFound(int cases, int opps);
	}
}
