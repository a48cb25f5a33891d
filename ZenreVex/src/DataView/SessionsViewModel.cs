using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A list of a player's playing sessions that loads on demand.
	/// </summary>
	public interface ISessionsViewModel
	{
		bool IsLoaded { get; set; }
		Task Load();
	}

	/// <summary>
	/// The sessions of the chosen players within the date range, built from their cash or their
	/// tournament hands.
	/// </summary>
	public abstract class SessionsViewModelBase : ObservableObject, ISessionsViewModel, IDisposable
	{
		private List<PlayingSession> sessions = new List<PlayingSession>();

		public PlayerStatisticsData Psd { get; set; }
		public IPlayersProvider Players { get; set; }
		public ReportDateRange ReportDateRange { get; set; }
		public bool IsLoaded { get; set; }

		public List<PlayingSession> Sessions
		{
			get => sessions;
			private set { sessions = value; RaisePropertyChanged(nameof(Sessions)); }
		}

		protected abstract bool IsTourney { get; }

		public async Task Load()
		{
			IsLoaded = true;
			var hands = Psd?.HandsData.ReportHandDatas.ToList() ?? new List<ReportHandData>();
			var range = ReportDateRange;
			Sessions = await Task.Run(() => SessionsHelper.ToSessions(hands.Where(x => x.IsTourney == IsTourney && (range == null || range.Contains(x.Date)))));
		}

		public void Dispose()
		{
			Sessions = new List<PlayingSession>();
			Psd = null;
		}
	}

	public class CashSessionsViewModel : SessionsViewModelBase
	{
		protected override bool IsTourney => false;
	}

	public class TournamentSessionsViewModel : SessionsViewModelBase
	{
		protected override bool IsTourney => true;
	}
}
