/*
 * Builds a resource key from a phrase in title case with spaces and apostrophes removed, then
 * returns the matching HandPlot resource value.
 */
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public static class HandPlotViewLocalizerExtensions
	{
		public static string HandPlotViewLoc(this string str)
		{
			return PropertiesHelper<HandPlot>.GetValue(str.ToTitleCase().RemoveSpaces().Replace("'", ""));
		}
	}
}
