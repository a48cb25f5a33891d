/*
 * Builds report rows off the UI thread and publishes them through Rows, whose setter raises a
 * change notification for the grid. Update reads Psd and FilterProvider on the calling thread,
 * then passes a lazily filtered sequence to BuildRows inside Task.Run, so the filter helper runs
 * in the background. Each run has its own CancellationTokenSource, and a later Update or
 * CancelUpdating cancels the earlier one, so a stale result is dropped instead of replacing newer
 * rows. IsUpdated is set by Update and cleared by CancelUpdating, and nothing here reads it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A winnings report over the cash or the tournament hands of the chosen players that pass the
    /// active report filter: the hands are grouped by the report's policy into rows, named by its title
    /// converter and ordered by its sorter. Update rebuilds the rows in the background; CancelUpdating
    /// drops a rebuild still running.
    /// </summary>
    public class ReportViewModel : ObservableObject
    {
        private readonly IReportGroupPolicy groupPolicy;
        private readonly IBigPotPolicy bigPotPolicy;
        private readonly bool isTournament;
        private readonly IReportRowTitleConverter titleConverter;
        /// <summary>
        /// Replaced on each Update; cancelling it marks that run's result as stale.
        /// </summary>
        private CancellationTokenSource cancellation;
        private List<WinningsReportRow> rows = new List<WinningsReportRow>();

        public ReportViewModel(string title, IReportGroupPolicy groupPolicy, IBigPotPolicy bigPotPolicy, bool isTournament, ICustomSorter sorter = null, IReportRowTitleConverter titleConverter = null)
        {
            this.isTournament = isTournament;
            Title = title;
            this.groupPolicy = groupPolicy;
            this.bigPotPolicy = bigPotPolicy;
            Sorter = sorter;
            this.titleConverter = titleConverter;
            ShowHandsCommand = new RelayCommand<WinningsReportRow>(row =>
            {
                // A null parameter opens no window.
                if (row != null)
                    HandsTabsWindow.ShowHands($"{Title}: {row.TitleText}", row.Hands);
            });
        }

        public string Title { get; }

        /// <summary>
        /// Orders the rows by their titles; the grid's title column sorts with it.
        /// </summary>
        public ICustomSorter Sorter { get; }

        public IActiveReportFilterProvider FilterProvider { get; set; }

        /// <summary>
        /// Opens a row's hands in the hands tabs window.
        /// </summary>
        public ICommand ShowHandsCommand { get; }

        public PlayerStatisticsData Psd { get; set; }

        public bool IsUpdated { get; set; }

        public List<WinningsReportRow> Rows
        {
            get => rows;
            private set { rows = value; RaisePropertyChanged(nameof(Rows)); }
        }

        public async void Update()
        {
            CancelUpdating();
            // The source is kept in a local so the check after the await tests this run's token,
            // not one a later Update stored in the field.
            var cts = cancellation = new CancellationTokenSource();
            IsUpdated = true;
            // The hands are copied into a list before the background step. Without Psd the list is
            // empty, which gives no rows.
            var hands = Psd?.HandsData.ReportHandDatas.Where(x => x.IsTourney == isTournament).ToList() ?? new List<ReportHandData>();
            var filter = FilterProvider?.ActiveFilter;
            // A filter that hits every hand needs no helper, so every hand passes without a
            // per-hand check.
            var filterHelper = filter == null || filter.HitsAllHands() ? null : new ReportFilterHelper(filter, isTournament, Psd);
            var result = await Task.Run(() => BuildRows(hands.Where(x => filterHelper == null || filterHelper.ProcessReportHandData(x)), cts.Token));
            // A cancelled run leaves Rows as they were.
            if (!cts.IsCancellationRequested)
                Rows = result;
        }

        public void CancelUpdating()
        {
            cancellation?.Cancel();
            IsUpdated = false;
        }

        private List<WinningsReportRow> BuildRows(IEnumerable<ReportHandData> hands, CancellationToken token)
        {
            var result = new Dictionary<object, WinningsReportRow>();
            foreach (var hand in hands)
            {
                // Rows built so far are still returned, but Update discards them because it checks
                // the same token.
                if (token.IsCancellationRequested)
                    break;
                var group = groupPolicy.GetGroup(hand);
                // A hand the policy gives no group counts toward no row.
                if (group == null)
                    continue;
                // Equal group keys share one row, and its title text is made once. For example,
                // three hands in group X make one row with 3 hands and their AmountWonInBb summed.
                if (!result.TryGetValue(group, out var row))
                    result[group] = row = new WinningsReportRow { Title = group, TitleText = titleConverter != null && titleConverter.CanConvert(group) ? titleConverter.Convert(group) : group.ToString() };
                row.Hands.Add(hand);
                row.AmountWonInBb += hand.AmountWonInBb;
                // Without a policy both counts stay 0. A hand the policy calls both a win and a
                // loss adds to both counts.
                if (bigPotPolicy != null && bigPotPolicy.IsBigWin(hand))
                    row.BigWinsCount++;
                if (bigPotPolicy != null && bigPotPolicy.IsBigLoss(hand))
                    row.BigLossesCount++;
            }
            var rows = result.Values.ToList();
            if (Sorter != null)
                rows.Sort(Sorter.Compare);
            return rows;
        }
    }
}
