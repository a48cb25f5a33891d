using System;
using System.Collections.Generic;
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

		public SubscriptionInfo SubscriptionInfo(Decryptor decryptor)
		{
			return decryptor.Decrypt<SubscriptionInfo>(EncryptedSubscriptionInfo);
		}
	}

	/// <summary>
	/// A subscription's state, stake limits (big blinds and buy-ins in cents) and purchased packs.
	/// </summary>
	[ProtoContract]
	public class SubscriptionInfo
	{
		[ProtoMember(1)]
		public bool IsActive;
		[ProtoMember(2)]
		public DateTime DateEnds;
		[ProtoMember(3)]
		public int NlCashMaxBb;
		[ProtoMember(4)]
		public int LimCashMaxBb;
		[ProtoMember(5)]
		public int MaxBuyinInCents;
		[ProtoMember(6)]
		public bool IsSymmetric;
		[ProtoMember(7)]
		public List<string> PurchasedPacksIds;
	}
}
