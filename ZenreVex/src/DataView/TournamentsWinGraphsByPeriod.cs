/*
 * Builds a tab control of tournament win graphs for all time, six months, three months and the
 * last month. The constructor runs InitializePeriods on a worker task, which sorts summaries and
 * tournament hand data into period lists by age. The continuation then queues DefaultUISetup on
 * the UI thread, so the lists are filled before any tab reads them, and a tab is added for each
 * period that has summaries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class TournamentsWinGraphsByPeriod : MaterialTabControl
    {
        private readonly PlayerReportData _data;
        /// <summary>
        /// Lazy defers the resource lookup until DefaultUISetup reads Value on the UI thread, not
        /// at construction.
        /// </summary>
        private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

		public TournamentsWinGraphsByPeriod(PlayerReportData data)
        {
            _data = data;
            PlayerTournamentSummaries playerTournamentSummaries = data.Summaries;

			// ContinueWith without options runs LoadDataAsync once the task ends, whether
			// InitializePeriods finished or threw.
			Task.Run(() => InitializePeriods(playerTournamentSummaries)).ContinueWith<DispatcherOperation>(LoadDataAsync);
		}

        /// <summary>
        /// Each narrower period list is a subset of the wider one, because the age thresholds are
        /// nested.
        /// </summary>
        private List<PlayerTournamentSummary> _allTimeSummaries = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _6MonthsSummaries = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _3MonthsSummaries = new List<PlayerTournamentSummary>();
        private List<PlayerTournamentSummary> _monthSummaries = new List<PlayerTournamentSummary>();
        private List<ReportHandData> _alltimeWins = new List<ReportHandData>();
        private List<ReportHandData> _3MonthsWins = new List<ReportHandData>();
        private List<ReportHandData> _6MonthsWins = new List<ReportHandData>();
        private List<ReportHandData> _monthWins = new List<ReportHandData>();

        private void InitializePeriods(PlayerTournamentSummaries playerTournamentSummaries)
        {
            // The lists keep the order that GetAllSummariesSorted returns.
            foreach (PlayerTournamentSummary summary in playerTournamentSummaries.GetAllSummariesSorted())
            {
				_allTimeSummaries.Add(summary);
				// Example with strict less-than on 182, 92 and 31 days: a summary 40 days old goes
				// into the all-time, six and three month lists but not the month list.
				var diff = DateTime.Now - summary.DateStart;
				double days = diff.TotalDays;
				if (days < 182)
				{
					_6MonthsSummaries.Add(summary);
                    if (days < 92)
					{
						_3MonthsSummaries.Add(summary);
                        if (days < 31)
						    _monthSummaries.Add(summary);
					}
				}
			}

            // The same bucketing is applied to tournament hand data, dated by Date.
            foreach (ReportHandData summary in _data.TourneysDatas)
            {
				var diff = DateTime.Now - summary.Date;
				double days = diff.TotalDays;
                _alltimeWins.Add(summary);
                if (days < 182)
                {
                    _6MonthsWins.Add(summary);
                    if (days < 92)
                    {
                        _3MonthsWins.Add(summary);
                        if (days < 31)
                            _monthWins.Add(summary);
                    }
                }
            }
        }

        private void DefaultUISetup()
        {
            Background = "#2c2c2c".ToBrush();
            Style = ManualPopupStyle.Value;
            MinWidth = 800;
            MinHeight = 600;

            // A tab appears only for a period with at least one summary; its wins list may still
            // be empty.
            if (_allTimeSummaries.Count > 0)
            {
			    var allTimeDataViewModel = new TournamentsWinGraphViewModel(_allTimeSummaries, _alltimeWins, ConfigCurrencies.I.MainCurrency);
			    Items.Add(new TabItem { Header = Properties.Common.AllTime, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = allTimeDataViewModel }, IRequireLoad = allTimeDataViewModel }.WithMargin(20.0, 20.0, 20.0, 20.0) });
            }
            if (_6MonthsSummaries.Count > 0)
            {
                var viewModel = new TournamentsWinGraphViewModel(_6MonthsSummaries, _6MonthsWins, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem { Header = Properties.Common.SixMonths, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = viewModel }, IRequireLoad = viewModel }.WithMargin(20.0, 20.0, 20.0, 20.0) });
            }
            if (_3MonthsSummaries.Count > 0)
			{
				var viewModel = new TournamentsWinGraphViewModel(_3MonthsSummaries, _3MonthsWins, ConfigCurrencies.I.MainCurrency);
				Items.Add(new TabItem { Header = Properties.Common.ThreeMonths, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = viewModel }, IRequireLoad = viewModel }.WithMargin(20.0, 20.0, 20.0, 20.0) });
			}
            if (_monthSummaries.Count > 0)
			{
				var viewModel = new TournamentsWinGraphViewModel(_monthSummaries, _monthWins, ConfigCurrencies.I.MainCurrency);
                Items.Add(new TabItem { Header = Properties.Common.LastMonth, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = viewModel }, IRequireLoad = viewModel }.WithMargin(20.0, 20.0, 20.0, 20.0) });
			}
        }

        /// <summary>
        /// This runs on the continuation's thread, so it hands DefaultUISetup to the dispatcher,
        /// because WPF controls can only be changed on the thread that owns them.
        /// </summary>
        private DispatcherOperation LoadDataAsync(Task task)
		{
			return DispatcherHelper.Invoke(DefaultUISetup, DispatcherPriority.Normal);
		}
	}
}
