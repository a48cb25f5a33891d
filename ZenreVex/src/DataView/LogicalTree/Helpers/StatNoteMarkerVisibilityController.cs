using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
	/// <summary>
	/// Marks a stat's TextBlock when the player has a note on the stat's filter; the controller is
	/// kept on the TextBlock (attached property) and checks again each time the block is loaded.
	/// </summary>
	public class StatNoteMarkerVisibilityController
	{
		public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
			"StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController), new PropertyMetadata(null));

		private readonly TextBlock _textBlock;
		private readonly StatisticsViewData _data;
		private readonly int _filterId;
		private readonly int _orderId;
		private readonly int _rowId;
		private readonly int _starsFlagOrder;
		private readonly int _cbOrder;

		public StatNoteMarkerVisibilityController(TextBlock textBlock, StatisticsViewData data, int filterId, int orderId, int rowId, int starsFlagOrder, int cbOrder)
		{
			_textBlock = textBlock;
			_data = data;
			_filterId = filterId;
			_orderId = orderId;
			_rowId = rowId;
			_starsFlagOrder = starsFlagOrder;
			_cbOrder = cbOrder;
			textBlock.Loaded += (s, e) => Update();
			Update();
		}

		public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value)
		{
			obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);
		}

		private void Update()
		{
			_textBlock.Background = _data.FilterIdsWithNotes?.Contains(_filterId) == true ? ZenreVex.Config.ConfigNotes.I.StatNoteMarkerBrush.ToBrush() : null;
		}
	}
}
