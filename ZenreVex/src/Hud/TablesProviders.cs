namespace ZenreVex.Hud
{
	/// <summary>
	/// Zoom (fast-fold) tables of the HUD; HudModule registers it.
	/// </summary>
	public class ZoomTablesProvider
	{
	}

	/// <summary>
	/// PokerStars table titles read from a remote helper; HudModule registers it.
	/// </summary>
	public class RemoteTitleHelperPSOnce
	{
	}
}
