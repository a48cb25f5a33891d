namespace ZenreVex.DataView
{
	/// <summary>
	/// Date formats the data views show.
	/// </summary>
	public static class DateTimeHelper
	{
		public const string Format_dd_mmmm_yyyy_H_mm_ss = "dd MMMM yyyy H:mm:ss";
	}
}
