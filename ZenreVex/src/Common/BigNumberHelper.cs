using System;
using System.Globalization;

namespace ZenreVex.Common
{
	/// <summary>
	/// Short text of big numbers: 1500 is "1.5K", 25000 "25K", 3200000 "3.2M".
	/// </summary>
	public static class BigNumberHelper
	{
		public static string GetFormatted(int value)
		{
			if (Math.Abs(value) >= 1000000)
				return Format(value / 1000000d) + "M";
			if (Math.Abs(value) >= 1000)
				return Format(value / 1000d) + "K";
			return value.ToString(CultureInfo.InvariantCulture);
		}

		// One decimal below 10, whole numbers from 10 on.
		private static string Format(double value) => Math.Round(value, Math.Abs(value) < 10 ? 1 : 0).ToString(CultureInfo.InvariantCulture);
	}
}
