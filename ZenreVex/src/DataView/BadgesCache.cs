namespace ZenreVex.DataView
{
	/// <summary>
	/// The badges shown for players, registered in Workflow.
	/// </summary>
	public class BadgesCache
	{
	}
}
