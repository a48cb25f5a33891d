namespace ZenreVex.Hud
{
	/// <summary>
	/// Gives the HUD profile used for a game type.
	/// </summary>
	public interface IProfileForGametypeProvider
	{
	}
}
