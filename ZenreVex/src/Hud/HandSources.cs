namespace ZenreVex.Hud
{
	/// <summary>
	/// Where the hand shown in a HUD came from.
	/// </summary>
	public enum HandSources
	{
		Dynamic,
		AutoImport,
		Replayer
	}
}
