namespace ZenreVex.DataModel
{
	/// <summary>
	/// A player's base counters as the players table keeps them.
	/// </summary>
	public class BaseStats
	{
		public int VpipCases;
		public int VpipOpps;
		public int PfrCases;
		public int LimpCases;
		public int LimpOpps;
		public int Hands;

		/// <summary>
		/// Vpip in percents; 0 without opportunities.
		/// </summary>
		public double Vpip => VpipOpps == 0 ? 0 : VpipCases * 100.0 / VpipOpps;
	}
}
