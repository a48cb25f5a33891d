using System;
using ClientServerCommon;

namespace ZenreVex
{
	/// <summary>
	/// The program's version and what the licence server said about it.
	/// </summary>
	public static class VersionProvider
	{
		public static VersionInfoAnswer VersionInfo;

		public static Version Version => typeof(VersionProvider).Assembly.GetName().Version;

		public static string VersionString => Version.ToString(3);
	}
}
