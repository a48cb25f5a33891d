using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A player in the players list: nickname, room, hands data and base stats, and whether the
	/// player passes the list's filter.
	/// </summary>
	public class PlayerInListViewModel : ObservableObject
	{
		private bool isSelected;

		public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats, bool isSelected)
		{
			HandsData = handsData;
			BaseStats = baseStats;
			this.isSelected = isSelected;
		}

		public PlayerHandsData HandsData { get; }
		public BaseStats BaseStats { get; }
		public string Nickname => HandsData.Player.Nickname;
		public Rooms Room => HandsData.Player.Room;

		public bool IsSelected
		{
			get => isSelected;
			set { isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
		}

		public bool HitsFilter(PlayersCashFilter filter)
		{
			var cash = HandsData.WinningsSummary.CashWinData;
			var hands = cash.HandsCount;
			var bbPer100 = hands == 0 ? 0 : cash.AmountWonInBB * 100 / hands;
			return filter.Hands.Contains(hands) && filter.Vpip.Contains(BaseStats?.Vpip ?? 0, 1e-6) && filter.BbPer100.Contains(bbPer100);
		}

		public bool HitsFilter(PlayersTournametnsFilter filter)
		{
			return filter.Hands.Contains(HandsData.ReportHandDatas.Count(x => x.IsTourney)) && filter.Vpip.Contains(BaseStats?.Vpip ?? 0, 1e-6);
		}
	}
}
