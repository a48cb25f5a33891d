namespace ZenreVex
{
	/// <summary>
	/// How far the application has got in shutting down; the tracker's App sets it, the HUD stops
	/// updating once it reads PreDispose.
	/// </summary>
	public static class App
	{
		public static DisposeState _DisposeState;
	}

	public enum DisposeState
	{
		None,
		PreDispose
	}
}
