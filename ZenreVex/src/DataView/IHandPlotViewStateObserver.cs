namespace ZenreVex.DataView
{
	/// <summary>
	/// Told when the user picks a player to highlight in the hand plot.
	/// </summary>
	public interface IHandPlotViewStateObserver
	{
		void OnPlayerHighlighted(string nickname);
	}
}
