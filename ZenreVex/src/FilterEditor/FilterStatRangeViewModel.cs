/*
 * Exposes a FilterStatRange for editing as three bindable properties: a range, a minimum
 * opportunities count and a selected filter. SetModel builds these from the model, and GetModel
 * writes them back into the model it is given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// Represends stat range conditions for specific player type default is each one.
	/// </summary>
	public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
	{
		public FilterStatRangeViewModel(FilterStatRange model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		public override void SetModel(FilterStatRange model)
		{
			// The second argument is the Range of a newly constructed FilterStatRange, and
			// right-side infinity is turned off for this range.
			Range = new RangeViewModel(model.Range, new FilterStatRange().Range) {IsRightInfinityPossible = false};
			MinOpportuniesCount = model.MinOpportuniesCount;
			Filter = new SelectableMultiEntityViewModel<Filter>(model.FilterId.GetEntity<Filter>());
		}

		public override FilterStatRange GetModel(FilterStatRange model)
		{
			model.Range = Range.GetModel();
			model.MinOpportuniesCount = MinOpportuniesCount;
			// When no filter is selected, FilterId is stored as 0.
			model.FilterId = Filter.GetModel() != null ? Filter.GetModel().Id : 0;
			return model;
		}

		private RangeViewModel range;

		public RangeViewModel Range
		{
			get { return range; }
			set
			{
				range = value;
				RaisePropertyChanged("Range");
			}
		}

		private int minOpportuniesCount;

		public int MinOpportuniesCount
		{
			get { return minOpportuniesCount; }
			set
			{
				minOpportuniesCount = value;
				RaisePropertyChanged("MinOpportuniesCount");
			}
		}

		private SelectableMultiEntityViewModel<Filter> filter;

		public SelectableMultiEntityViewModel<Filter> Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				RaisePropertyChanged("Filter");
			}
		}
	}
}
