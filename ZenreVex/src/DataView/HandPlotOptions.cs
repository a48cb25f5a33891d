namespace ZenreVex.DataView
{
	/// <summary>
	/// How the hand plot shows a hand: layout, names, amounts, sizings, stats and the highlighted
	/// player.
	/// </summary>
	public class HandPlotOptions
	{
		public bool IsExpandedView;
		public bool HideNicknames;
		public bool AmountsInBigBlinds;
		public bool ShowBetSizings = true;
		public bool ShowStats = true;
		public string HighlightedPlayer;
	}
}
