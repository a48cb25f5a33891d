/*
 * Multi-binding converter that expects a HandPlotInfo in values[0] and a HandPlotOptions in
 * values[1]. It builds a fresh HandPlotView each time the bound values change. A wrong order or
 * wrong types make the casts throw. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZenreVex.DataView
{
	public class HandPlotViewModelToViewConverter : IMultiValueConverter
	{
		#region IMultiValueConverter

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var info = (HandPlotInfo)values[0];
			var options = (HandPlotOptions)values[1];

			return new HandPlotView(info, options);
		}

		#endregion IMultiValueConverter

		#region IMultiValueConverter

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion IMultiValueConverter
	}
}
