/*
 * Supplies the server address. It is parsed lazily from the first non-blank line of servers.txt
 * and then cached, and the setter can replace it. A missing file, or one with only blank lines,
 * makes the getter throw.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using JetBrains.Annotations;

namespace ZenreVex
{
    [UsedImplicitly]
	public class ServersProvider
	{
		#region Static Fields

		public static ServerInfo _serverInfo;
        public static ServerInfo ServerInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_serverInfo == null)
                {
                    _serverInfo = ServerInfo.Parse(File.ReadAllLines("servers.txt").First(x => !string.IsNullOrWhiteSpace(x)));
                }
                return _serverInfo;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serverInfo = value;
			}
		}

		#endregion
	}
}
