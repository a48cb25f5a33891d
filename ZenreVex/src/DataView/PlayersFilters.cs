using System;
using Common;
using ZenreVex.Common;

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

		public PlayersCashFilterViewModel(PlayersCashFilter filter, Action<PlayersCashFilter> changed)
		{
			filter = filter ?? new PlayersCashFilter();
			this.changed = changed;
			Hands = Edit(filter.Hands);
			Vpip = Edit(filter.Vpip);
			BbPer100 = Edit(filter.BbPer100);
		}

		public RangeViewModel Hands { get; }
		public RangeViewModel Vpip { get; }
		public RangeViewModel BbPer100 { get; }

		/// <summary>
		/// Puts every range back to its default.
		/// </summary>
		public void ResetExecute()
		{
			var defaults = new PlayersCashFilter();
			Hands.SetModel(defaults.Hands);
			Vpip.SetModel(defaults.Vpip);
			BbPer100.SetModel(defaults.BbPer100);
		}

		private RangeViewModel Edit(Range range)
		{
			var result = new RangeViewModel(range);
			result.PropertyChanged += (s, e) => changed?.Invoke(new PlayersCashFilter { Hands = Hands.GetModel(), Vpip = Vpip.GetModel(), BbPer100 = BbPer100.GetModel() });
			return result;
		}
	}

	/// <summary>
	/// Edits the tournament players filter; each change gives the owner a new filter.
	/// </summary>
	public class PlayersTournamentsFilterViewModel : ObservableObject
	{
		private readonly Action<PlayersTournametnsFilter> changed;

		public PlayersTournamentsFilterViewModel(PlayersTournametnsFilter filter, Action<PlayersTournametnsFilter> changed)
		{
			filter = filter ?? new PlayersTournametnsFilter();
			this.changed = changed;
			Hands = Edit(filter.Hands);
			Vpip = Edit(filter.Vpip);
		}

		public RangeViewModel Hands { get; }
		public RangeViewModel Vpip { get; }

		/// <summary>
		/// Puts every range back to its default.
		/// </summary>
		public void ResetExecute()
		{
			var defaults = new PlayersTournametnsFilter();
			Hands.SetModel(defaults.Hands);
			Vpip.SetModel(defaults.Vpip);
		}

		private RangeViewModel Edit(Range range)
		{
			var result = new RangeViewModel(range);
			result.PropertyChanged += (s, e) => changed?.Invoke(new PlayersTournametnsFilter { Hands = Hands.GetModel(), Vpip = Vpip.GetModel() });
			return result;
		}
	}
}
