using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// A subscription's state, stake limits (big blinds and buy-ins in cents) and purchased packs;
	/// an empty one was never bought.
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
		[ProtoMember(8)]
		public bool IsEmpty;
	}
}
