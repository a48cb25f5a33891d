using ClientServerCommon;
using ProtoBuf;

namespace CalsaLia
{
	/// <summary>
	/// The licence server's answer about the user's trial, encrypted with the session key, and
	/// where a subscription is bought.
	/// </summary>
	[ProtoContract]
	public class TrialInfoAnswer
	{
		[ProtoMember(1)]
		public byte[] EncryptedTrialInfo;
		[ProtoMember(2)]
		public string PurchaseUrl;

		public TrialInfo TrialInfo(Decryptor decryptor)
		{
			return decryptor.Decrypt<TrialInfo>(EncryptedTrialInfo);
		}
	}
}
