using System;
using Common;
using ProtoBuf;

namespace ZenreVex
{
	/// <summary>
	/// Program settings: how live hands are imported.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class AppConfig : SingleFileObject<AppConfig>
	{
		private static AppConfig _instance;

		[ProtoMember(1)]
		public LiveHandImportSettings LiveHandImportSettings = new LiveHandImportSettings();

		public static AppConfig I => _instance ?? (_instance = new AppConfig().Load());
	}

	/// <summary>
	/// Whether hands played live are imported as soon as they end.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class LiveHandImportSettings
	{
		[ProtoMember(1, IsRequired = true)]
		public bool ImportAutomatically = true;
	}
}
