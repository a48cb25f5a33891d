using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
	/// <summary>
	/// Edits the VPIP and hands-count bounds of a range report's players.
	/// </summary>
	public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>
	{
		/// <summary>
		/// A null model is replaced by a default BaseStatsRange before the base constructor, which
		/// may call SetModel.
		/// </summary>
		public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel = true, object parent = null) : base(model ?? new BaseStatsRange(), setModel, parent)
		{
		}

		public RangeViewModel Vpip { get; private set; }

		public RangeViewModel Hands { get; private set; }

		public override void SetModel(BaseStatsRange model)
		{
			// Missing bounds mean the full range. VPIP runs 0 to 100 with no infinite upper bound;
			// hands run 0 to infinity.
			Vpip = new RangeViewModel(model.Vpip ?? Range.ZeroTo100, Range.ZeroTo100, this).DisableRightInfinity();
			Hands = new RangeViewModel(model.Hands ?? Range.ZeroToInf, Range.ZeroToInf, this);
		}

		public override BaseStatsRange GetModel(BaseStatsRange model)
		{
			model.Vpip = Vpip.GetModel();
			model.Hands = Hands.GetModel();
			return model;
		}
	}
}
