using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel.HandsListStat
{
	/// <summary>
	/// A hand in a postflop diagram: the filter group it hit, the board groups, date hash, bet sizing and profit.
	/// </summary>
	[ProtoContract]
	public struct PostflopCellHandData
	{
		[ProtoMember(1)]
		public int HandId;
		[ProtoMember(2)]
		public ushort FilterGroupId;
		[ProtoMember(3)]
		public bool IsVsHero;
		[ProtoMember(4)]
		public ushort[] BoardGroupsIds;
		[ProtoMember(5)]
		public ushort DateHash;
		[ProtoMember(6)]
		public byte BetSizingId;
		[ProtoMember(7)]
		public float ActionProfit;
		[ProtoMember(8)]
		public bool FacedRaiseOrBet;
	}

	/// <summary>
	/// The postflop diagram's hands of the filter groups asked for, by group id, and the stat data they come from.
	/// </summary>
	public class PostflopDiagramDataProxy
	{
		public StatData StatData;
		public Dictionary<int, List<PostflopCellHandData>> Groups = new Dictionary<int, List<PostflopCellHandData>>();
	}
}
