using System;
using System.Globalization;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Turns a player's report data into the tabs of his tournament win graphs by period.
	/// </summary>
	public class TournamentsWinGraphsConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is PlayerReportData data ? new TournamentsWinGraphsByPeriod(data) : null;
		}
	}
}
