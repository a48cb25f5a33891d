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
	/// The win graph of a player's tournaments over a period: after each tournament, in start order,
	/// the total of prizes and bounties less the buy-ins paid; tournaments with an unknown buy-in are
	/// left out. Load builds the points in the background.
	/// </summary>
	public class TournamentsWinGraphViewModel : ObservableObject, IRequireLoad
	{
		private readonly List<PlayerTournamentSummary> summaries;
		private List<Point> points = new List<Point>();
		private bool isLoaded;

		public TournamentsWinGraphViewModel(List<PlayerTournamentSummary> summaries, List<ReportHandData> hands, Currencies currency)
		{
			this.summaries = summaries;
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
				var result = new List<Point>();
				double total = 0;
				foreach (var summary in summaries.OrderBy(x => x.DateStart))
				{
					var info = repository?.Get(summary.TournamentId);
					var invested = info == null ? null : summary.TotalMoneyInvested(info);
					if (invested == null)
						continue;
					total += summary.Prize + summary.Bounties - invested.Value;
					result.Add(new Point(result.Count + 1, total));
				}
				return result;
			});
			IsLoaded = true;
		}
	}
}
