using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.DataModel.HandsListStat;

namespace ZenreVex.DataModel.RuntimeModels
{
	/// <summary>
	/// The hands of a postflop diagram, one record per hand, filter group and bet sizing in date order.
	/// </summary>
	[ProtoContract]
	public class PostflopDiagramDataMemoryLight : ICloneable<PostflopDiagramDataMemoryLight>
	{
		[ProtoMember(1)]
		public List<PostflopCellHandData> HandsIds = new List<PostflopCellHandData>();

		/// <summary>
		/// Adds the hand to each filter group it hit: inserted by date, or appended when not insert. Without
		/// allowDuplicates a hand already held in the group with the same bet sizing is not added again.
		/// </summary>
		public void AddHand(int handId, IEnumerable<ushort> hitedGroups, bool insert, bool isVsHero, IEnumerable<ushort> hitedBoardGroups, ushort dateHash, int betSizingId, double actionProfit, bool facedRaiseOrBet, bool allowDuplicates)
		{
			foreach (var group in hitedGroups)
			{
				if (!allowDuplicates && HandsIds.Any(x => x.HandId == handId && x.FilterGroupId == group && x.BetSizingId == betSizingId))
					continue;
				var index = HandsIds.Count;
				if (insert)
					while (index > 0 && HandsIds[index - 1].DateHash > dateHash)
						index--;
				HandsIds.Insert(index, new PostflopCellHandData
				{
					HandId = handId,
					FilterGroupId = group,
					IsVsHero = isVsHero,
					BoardGroupsIds = hitedBoardGroups?.ToArray(),
					DateHash = dateHash,
					BetSizingId = (byte)betSizingId,
					ActionProfit = (float)actionProfit,
					FacedRaiseOrBet = facedRaiseOrBet
				});
			}
		}

		public bool IsEmpty()
		{
			return HandsIds.Count == 0;
		}

		/// <summary>
		/// The hands of each group that pass handFilter, newest first when toSort; without the hands that faced a
		/// raise or bet when excludeIfFacedRaiseOrBet.
		/// </summary>
		public PostflopDiagramDataProxy GetDataForGroups(List<int> groupsIds, Func<PostflopCellHandData, bool> handFilter, bool toSort, bool excludeIfFacedRaiseOrBet)
		{
			var proxy = new PostflopDiagramDataProxy();
			foreach (var groupId in groupsIds)
			{
				var hands = HandsIds.Where(x => x.FilterGroupId == groupId && (handFilter == null || handFilter(x)) && !(excludeIfFacedRaiseOrBet && x.FacedRaiseOrBet));
				proxy.Groups[groupId] = (toSort ? hands.Reverse() : hands).ToList();
			}
			return proxy;
		}

		public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight data)
		{
			HandsIds = HandsIds.Concat(data.HandsIds).OrderBy(x => x.DateHash).ToList();
			return this;
		}

		public PostflopDiagramDataMemoryLight Clone()
		{
			return new PostflopDiagramDataMemoryLight().AddData(this);
		}
	}
}
