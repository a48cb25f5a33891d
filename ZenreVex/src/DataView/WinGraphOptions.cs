using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// What a win graph shows: the amount units and which of its lines.
	/// </summary>
	public class WinGraphOptions
	{
		public AmountUnits AmountUnits;
		public bool IsNetWonShown;
		public bool IsWonAtSdShown;
		public bool IsWonWithoutSdShown;
		public bool IsAllinEvShown;
	}
}
