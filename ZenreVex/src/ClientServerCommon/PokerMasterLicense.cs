using Common;
using JalriVo.LiveActions;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The licence server's answer about the PokerMaster trial and subscription, each encrypted with
	/// the session key; a missing part reads as null.
	/// </summary>
	[ProtoContract]
	public class PokerMasterLicenseAnswer
	{
		[ProtoMember(1)]
		public byte[] EncryptedTrialInfo;
		[ProtoMember(2)]
		public byte[] EncryptedSubscriptionInfo;

		public TrialInfo TrialInfo(Decryptor decryptor)
		{
			return EncryptedTrialInfo == null ? null : decryptor.Decrypt<TrialInfo>(EncryptedTrialInfo);
		}

		public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo(Decryptor decryptor)
		{
			return EncryptedSubscriptionInfo == null ? null : decryptor.Decrypt<PokerMasterSubscriptionInfo>(EncryptedSubscriptionInfo);
		}

		public void Log(SessionAdvanced log, Decryptor decryptor)
		{
			log.LogString("PokerMaster trial", JsonHelper.Serialize(TrialInfo(decryptor)));
			log.LogString("PokerMaster subscription", JsonHelper.Serialize(PokerMasterSubscriptionInfo(decryptor)));
		}
	}

	[ProtoContract]
	public class PokerMasterSubscriptionInfo
	{
		[ProtoMember(1)]
		public bool IsActive;
		[ProtoMember(2)]
		public bool IsHyper;
		[ProtoMember(3)]
		public int DaysLeft;
	}

	/// <summary>
	/// The PokerMaster licence the server gave; null until asked, which reads as none.
	/// </summary>
	public static class PokerMasterLicenseProvider
	{
		public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;

		/// <summary>
		/// PokerMaster hands are saved and imported only under an active subscription or trial.
		/// </summary>
		public static bool IsHhSavingAllowed(LiveHandActions liveHandActions, PokerMasterSubscriptionInfo subscription, TrialInfo trial)
		{
			return subscription?.IsActive == true || trial?.IsActive == true;
		}
	}
}
