using ClientServerCommon;
using ProtoBuf;

namespace CalsaLia
{
	/// <summary>
	/// The licence server's answer about the user's subscription; its terms come encrypted with the
	/// session key and are read through the session's decryptor.
	/// </summary>
	[ProtoContract]
	public class LicenseInfoAnswer
	{
		[ProtoMember(1)]
		public byte[] EncryptedSubscriptionInfo;
		[ProtoMember(2)]
		public string ChangeSubscriptionPlanUrl;
		[ProtoMember(3)]
		public string ExtendSubscriptionUrl;

		public SubscriptionInfo SubscriptionInfo(Decryptor decryptor)
		{
			return decryptor.Decrypt<SubscriptionInfo>(EncryptedSubscriptionInfo);
		}
	}
}
