using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The win graph of a player's tournaments over a period: after each tournament, the total of
	/// prizes and bounties less the buy-ins paid, in the graph's currency, against the count of the
	/// period's hands played by the tournament's end (its last hand, else its start); tournaments with
	/// an unknown buy-in are left out. Load builds the points in the background.
	/// </summary>
	public class TournamentsWinGraphViewModel : ObservableObject, IRequireLoad
	{
		private readonly List<PlayerTournamentSummary> summaries;
		private readonly List<ReportHandData> hands;
		private readonly Currencies currency;
		private List<Point> points = new List<Point>();
		private bool isLoaded;

		public TournamentsWinGraphViewModel(List<PlayerTournamentSummary> summaries, List<ReportHandData> hands, Currencies currency)
		{
			this.summaries = summaries;
			this.hands = hands;
			this.currency = currency;
		}

		public List<Point> Points
		{
			get => points;
			private set { points = value; RaisePropertyChanged(nameof(Points)); }
		}

		public bool IsLoaded
		{
			get => isLoaded;
			private set { isLoaded = value; RaisePropertyChanged(nameof(IsLoaded)); }
		}

		public async Task Load()
		{
			var repository = Workflow.Get<TournamentInfoRepository>();
			Points = await Task.Run(() =>
			{
				var lastHands = hands.GroupBy(x => x.TournamentId).ToDictionary(x => x.Key, x => x.Max(y => y.Date));
				var results = new List<(int HandsCount, double Won)>();
				foreach (var summary in summaries)
				{
					var info = repository?.Get(summary.TournamentId);
					var invested = info == null ? null : summary.TotalMoneyInvested(info);
					if (invested == null)
						continue;
					var end = lastHands.TryGetValue(summary.TournamentId, out var lastHand) ? lastHand : summary.DateStart;
					results.Add((hands.Count(x => x.Date <= end), (summary.Prize + summary.Bounties - invested.Value).ConvertCurrencies(info.Currency, currency)));
				}
				double total = 0;
				return results.OrderBy(x => x.HandsCount).Select(x => new Point(x.HandsCount, total += x.Won)).ToList();
			});
			IsLoaded = true;
		}
	}
}
