using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A tab of the hands tabs window: its title and hands, each with the result of the player it was
	/// reported for; a hand opens in the hand plot, which steps through the tab's hands, or in the
	/// replayer.
	/// </summary>
	public class HandsTabViewModel : ObservableObject
	{
		private ObservableCollection<HandInTabsData> hands = new ObservableCollection<HandInTabsData>();

		public HandsTabViewModel(string header)
		{
			Header = header;
			ShowHandPlotCommand = new RelayCommand<HandInTabsData>(ShowHandPlot);
			ReplayCommand = new RelayCommand<HandInTabsData>(Replay);
		}

		public string Header { get; }

		public ObservableCollection<HandInTabsData> Hands
		{
			get => hands;
			private set
			{
				hands = value;
				RaisePropertyChanged(nameof(Hands));
			}
		}

		public ICommand ShowHandPlotCommand { get; }

		public ICommand ReplayCommand { get; }

		/// <summary>
		/// Reads the reported hands from the database; the player is the one in the reported position.
		/// </summary>
		public async Task LoadAsync(IEnumerable<ReportHandData> reportHands)
		{
			var positions = reportHands.GroupBy(x => x.HandId).ToDictionary(x => x.Key, x => x.First().Position);
			var rows = await Task.Run(() => positions.Keys.ToHandsFromDatabase(true, true).Select(hand =>
			{
				var player = hand.Players.FirstOrDefault(x => x.Position == positions[hand.IdInDatabase]);
				return new HandInTabsData
				{
					HandViewProps = HandViewProps.Create(hand).Player(player?.Nickname).Build(),
					Heroname = player?.Nickname,
					NetWon = player?.AmountWonInHand ?? 0,
					EvNetWon = (player?.AmountWonInHand ?? 0) + (player?.AllInEvDiff ?? 0)
				};
			}).ToList());
			Hands = new ObservableCollection<HandInTabsData>(rows);
		}

		private void ShowHandPlot(HandInTabsData row)
		{
			if (row != null)
				new HandPlotWindow(Hands.Select(x => x.Hand).ToList(), Hands.IndexOf(row)).Show();
		}

		private void Replay(HandInTabsData row)
		{
			if (row != null)
				ReplayerWindow.Create(new ReplayerViewProps { Hands = Hands.Select(x => new HandIdViewPropsBuilder(x.Hand.IdInDatabase).Player(x.Heroname).Build()).ToList(), Hand = row.Hand, Player = row.Heroname, Options = { ShowHud = true } }).Show();
		}
	}
}
