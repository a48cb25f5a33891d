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
			// Set through the field, so construction raises no change notice.
			this.isSelected = isSelected;
		}

		public PlayerHandsData HandsData { get; }
		public BaseStats BaseStats { get; }
		public string Nickname => HandsData.Player.Nickname;
		public Rooms Room => HandsData.Player.Room;
		public int HandsCash => HandsData.WinningsSummary.CashWinData.HandsCount;
		public int HandsTournaments => HandsData.WinningsSummary.TournamentsWinData.HandsCount;
		/// <summary>
		/// 0 when there are no cash hands. For example, 5 BB won over 250 hands gives 5 * 100 / 250
		/// = 2.
		/// </summary>
		public double BbPer100 => HandsCash == 0 ? 0 : HandsData.WinningsSummary.CashWinData.AmountWonInBB * 100 / HandsCash;
		public double Vpip => BaseStats?.Vpip ?? 0;

		public bool IsSelected
		{
			get => isSelected;
			set { isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
		}

		public bool HitsFilter(PlayersCashFilter filter)
		{
			// Vpip is tested with a 1e-6 tolerance at the range bounds.
			return filter.Hands.Contains(HandsCash) && filter.Vpip.Contains(Vpip, 1e-6) && filter.BbPer100.Contains(BbPer100);
		}

		public bool HitsFilter(PlayersTournametnsFilter filter)
		{
			// Tournament players are filtered on hands and Vpip only, with no bb/100.
			return filter.Hands.Contains(HandsTournaments) && filter.Vpip.Contains(Vpip, 1e-6);
		}
	}
}
