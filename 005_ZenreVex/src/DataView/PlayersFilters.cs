using System;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The players list's filter in cash mode: the player's cash hands, VPIP and win rate in big
	/// blinds per 100 hands.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class PlayersCashFilter
	{
		[ProtoBuf.ProtoMember(1)] public Range Hands = Range.ZeroToInf;
		[ProtoBuf.ProtoMember(2)] public Range Vpip = Range.ZeroTo100;
		[ProtoBuf.ProtoMember(3)] public Range BbPer100 = new Range(double.NegativeInfinity, double.PositiveInfinity);

		public bool IsDefault() => Hands.IsZeroToInf && Vpip.Equals(Range.ZeroTo100) && double.IsNegativeInfinity(BbPer100.Left) && double.IsPositiveInfinity(BbPer100.Right);
	}

	/// <summary>
	/// The players list's filter in tournament mode: the player's tournament hands and VPIP.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class PlayersTournametnsFilter
	{
		[ProtoBuf.ProtoMember(1)] public Range Hands = Range.ZeroToInf;
		[ProtoBuf.ProtoMember(2)] public Range Vpip = Range.ZeroTo100;

		public bool IsDefault() => Hands.IsZeroToInf && Vpip.Equals(Range.ZeroTo100);
	}

	/// <summary>
	/// Edits the cash players filter; each change gives the owner a new filter.
	/// </summary>
	public class PlayersCashFilterViewModel : ObservableObject
	{
		private readonly Action<PlayersCashFilter> changed;
		private readonly PlayersCashFilter filter;

		public PlayersCashFilterViewModel(PlayersCashFilter filter, Action<PlayersCashFilter> changed)
		{
			this.filter = filter ?? new PlayersCashFilter();
			this.changed = changed;
		}

		public Range Hands { get => filter.Hands; set => Change(x => x.Hands = value, nameof(Hands)); }
		public Range Vpip { get => filter.Vpip; set => Change(x => x.Vpip = value, nameof(Vpip)); }
		public Range BbPer100 { get => filter.BbPer100; set => Change(x => x.BbPer100 = value, nameof(BbPer100)); }

		/// <summary>
		/// Puts every range back to its default.
		/// </summary>
		public void ResetExecute()
		{
			var defaults = new PlayersCashFilter();
			Hands = defaults.Hands;
			Vpip = defaults.Vpip;
			BbPer100 = defaults.BbPer100;
		}

		private void Change(Action<PlayersCashFilter> set, string propertyName)
		{
			set(filter);
			RaisePropertyChanged(propertyName);
			changed?.Invoke(new PlayersCashFilter { Hands = filter.Hands, Vpip = filter.Vpip, BbPer100 = filter.BbPer100 });
		}
	}

	/// <summary>
	/// Edits the tournament players filter; each change gives the owner a new filter.
	/// </summary>
	public class PlayersTournamentsFilterViewModel : ObservableObject
	{
		private readonly Action<PlayersTournametnsFilter> changed;
		private readonly PlayersTournametnsFilter filter;

		public PlayersTournamentsFilterViewModel(PlayersTournametnsFilter filter, Action<PlayersTournametnsFilter> changed)
		{
			this.filter = filter ?? new PlayersTournametnsFilter();
			this.changed = changed;
		}

		public Range Hands { get => filter.Hands; set => Change(x => x.Hands = value, nameof(Hands)); }
		public Range Vpip { get => filter.Vpip; set => Change(x => x.Vpip = value, nameof(Vpip)); }

		/// <summary>
		/// Puts every range back to its default.
		/// </summary>
		public void ResetExecute()
		{
			var defaults = new PlayersTournametnsFilter();
			Hands = defaults.Hands;
			Vpip = defaults.Vpip;
		}

		private void Change(Action<PlayersTournametnsFilter> set, string propertyName)
		{
			set(filter);
			RaisePropertyChanged(propertyName);
			changed?.Invoke(new PlayersTournametnsFilter { Hands = filter.Hands, Vpip = filter.Vpip });
		}
	}
}
