namespace ClientServerCommon
{
	/// <summary>
	/// The address of the licence server, read from a "host:port" line.
	/// </summary>
	public class ServerInfo
	{
		public string ServerIp;
		public int Port;

		public static ServerInfo Parse(string line)
		{
			var parts = line.Trim().Split(':');
			return new ServerInfo { ServerIp = parts[0], Port = int.Parse(parts[1]) };
		}
	}
}
