using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// A stat as shown: cases, opportunities, the percentage (null without opportunities) and its text.
	/// </summary>
	public class StatValue
	{
		public int Cases;
		public int Opps;
		public double? Value;
		public string ValueString;

		public override string ToString()
		{
			return ValueString;
		}
	}

	public static class StatValueExtensions
	{
		public static StatValue GetStatValue(this int cases, int opps)
		{
			return StatValueHelper.GetStatValue(cases, opps);
		}
	}
}
