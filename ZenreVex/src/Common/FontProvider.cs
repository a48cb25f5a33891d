using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
	/// <summary>
	/// Typefaces that drawn views share.
	/// </summary>
	public static class FontProvider
	{
		/// <summary>
		/// Read-only shared instances, so drawing code does not build a Typeface on each call.
		/// </summary>
		public static readonly Typeface ArialTypeface = new Typeface("Arial");
		public static readonly Typeface ArialTypefaceBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
	}
}
