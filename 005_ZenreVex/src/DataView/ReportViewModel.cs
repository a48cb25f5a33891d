using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A winnings report over the cash or the tournament hands of the chosen players: the hands are
    /// grouped by the report's policy into rows. Update rebuilds the rows in the background; CancelUpdating drops a rebuild
    /// still running.
    /// </summary>
    public class ReportViewModel : ObservableObject
    {
        private readonly IReportGroupPolicy groupPolicy;
        private readonly IBigPotPolicy bigPotPolicy;
        private readonly bool isTournament;
        private CancellationTokenSource cancellation;
        private List<WinningsReportRow> rows = new List<WinningsReportRow>();

        public ReportViewModel(string title, IReportGroupPolicy groupPolicy, IBigPotPolicy bigPotPolicy, bool isTournament)
        {
            this.isTournament = isTournament;
            Title = title;
            this.groupPolicy = groupPolicy;
            this.bigPotPolicy = bigPotPolicy;
        }

        public string Title { get; }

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
            var cts = cancellation = new CancellationTokenSource();
            IsUpdated = true;
            var hands = Psd?.HandsData.ReportHandDatas.Where(x => x.IsTourney == isTournament).ToList() ?? new List<ReportHandData>();
            var result = await Task.Run(() => BuildRows(hands, cts.Token));
            if (!cts.IsCancellationRequested)
                Rows = result;
        }

        public void CancelUpdating()
        {
            cancellation?.Cancel();
            IsUpdated = false;
        }

        private List<WinningsReportRow> BuildRows(List<ReportHandData> hands, CancellationToken token)
        {
            var result = new Dictionary<object, WinningsReportRow>();
            foreach (var hand in hands)
            {
                if (token.IsCancellationRequested)
                    break;
                var group = groupPolicy.GetGroup(hand);
                if (group == null)
                    continue;
                if (!result.TryGetValue(group, out var row))
                    result[group] = row = new WinningsReportRow { Title = group };
                row.HandsCount++;
                row.AmountWonInBb += hand.AmountWonInBb;
                if (bigPotPolicy != null && bigPotPolicy.IsBigWin(hand))
                    row.BigWinsCount++;
                if (bigPotPolicy != null && bigPotPolicy.IsBigLoss(hand))
                    row.BigLossesCount++;
            }
            return result.Values.ToList();
        }
    }
}
