using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Draws a hand of a hands list (HandViewProps) as a HandView.
	/// </summary>
	public class HandViewPropsToViewConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is HandViewProps props ? new HandView(props) : null;
		}
	}
}
