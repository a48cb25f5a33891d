using Common;
using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public partial class HandPlotView
	{
		/// <summary>
		/// Both fields are assigned before Repopulate is called.
		/// </summary>
		public HandPlotView(HandPlotInfo handPlotInfo, HandPlotOptions handPlotOptions)
		{
			this.handPlotInfo = handPlotInfo;
			this.handPlotOptions = handPlotOptions;
			IsExpandedView = handPlotOptions.IsExpandedView;
			Repopulate();
		}

		/// <summary>
		/// Header and result on the left, the streets on the right.
		/// </summary>
		public void PopulateExpandedView()
		{
			// Column 0 sizes to the header and result, and column 1 takes the remaining width for
			// the streets.
			this.AddColumn(GridUnitType.Auto);
			this.AddColumn(GridUnitType.Star);

			var left = new StackPanel();
			this.Add(left);
			Header = new HandPlotHeaderView(handPlotInfo, handPlotOptions, this);
			left.Children.Add(Header.WithMargin(20, 20, 20, 20));
			// Here and below, each view is added to its panel before Populate is called on it.
			Header.Populate();

			var showdownView = new HandPlotShowdownView(handPlotInfo, handPlotOptions, this).WithMargin(20, 20, 20, 20);
			left.Children.Add(showdownView);
			showdownView.Populate();

			// One street view per entry of StreetInfos, stacked in that order.
			var streets = new StackPanel();
			this.Add(streets, 1);
			foreach (var info in handPlotInfo.StreetInfos)
			{
				var streetView = new HandPlotStreetView(info, handPlotOptions, handPlotInfo, this);
				streets.Children.Add(streetView);
				streetView.Populate();
			}
		}
	}
}
