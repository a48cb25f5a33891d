namespace ZenreVex
{
	/// <summary>
	/// Shows how loading goes: the current step and whether the licence server is reachable.
	/// </summary>
	public interface ILoadStatusObserver
	{
		void OnStatusChanged(string status);
		void OnConnectionLost();
		void OnReconnected();
	}
}
