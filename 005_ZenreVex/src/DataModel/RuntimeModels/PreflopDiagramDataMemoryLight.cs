using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel.RuntimeModels
{
	/// <summary>
	/// The hands of a preflop diagram, one record per hand and bet sizing in date order, and the raise and call
	/// frequencies.
	/// </summary>
	[ProtoContract]
	public class PreflopDiagramDataMemoryLight : ICloneable<PreflopDiagramDataMemoryLight>
	{
		[ProtoMember(1)]
		public List<PreflopCellData> PreflopCellDatas = new List<PreflopCellData>();
		[ProtoMember(2)]
		public CasesOpps RaiseStat = new CasesOpps();
		[ProtoMember(3)]
		public CasesOpps CallStat = new CasesOpps();

		/// <summary>
		/// Adds the hand to the cell of its pocket cards: inserted by date, or appended when not insert. Without
		/// allowDuplicates a hand already held with the same bet sizing is not added again.
		/// </summary>
		public void AddHand(PocketCards pocketCards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId, double actionProfit, bool facedRaiseOrBet, bool allowDuplicates)
		{
			if (!allowDuplicates && PreflopCellDatas.Any(x => x.HandId == handId && x.BetSizingId == betSizingId))
				return;
			var data = new PreflopCellData
			{
				HandId = handId,
				CellNmb = (byte)pocketCards.GetPreflopCellNmb(),
				IsVsHero = isVsHero,
				DateHash = dateHash,
				IsRaise = isRaise,
				BetSizingId = (byte)betSizingId,
				ActionProfit = (float)actionProfit,
				FacedRaiseOrBet = facedRaiseOrBet
			};
			var index = PreflopCellDatas.Count;
			if (insert)
				while (index > 0 && PreflopCellDatas[index - 1].DateHash > dateHash)
					index--;
			PreflopCellDatas.Insert(index, data);
		}

		public void IncrementRaiseStat(bool hitCase, bool hitOpp)
		{
			RaiseStat.Cases += hitCase ? 1 : 0;
			RaiseStat.Opps += hitOpp ? 1 : 0;
		}

		public void IncrementCallStat(bool hitCase, bool hitOpp)
		{
			CallStat.Cases += hitCase ? 1 : 0;
			CallStat.Opps += hitOpp ? 1 : 0;
		}

		public bool IsEmpty()
		{
			return PreflopCellDatas.Count == 0;
		}

		public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight data)
		{
			PreflopCellDatas = PreflopCellDatas.Concat(data.PreflopCellDatas).OrderBy(x => x.DateHash).ToList();
			RaiseStat.AddData(data.RaiseStat);
			CallStat.AddData(data.CallStat);
			return this;
		}

		public PreflopDiagramDataMemoryLight Clone()
		{
			return new PreflopDiagramDataMemoryLight().AddData(this);
		}
	}

	/// <summary>
	/// A hand in a preflop diagram cell.
	/// </summary>
	[ProtoContract]
	public struct PreflopCellData
	{
		[ProtoMember(1)]
		public int HandId;
		[ProtoMember(2)]
		public byte CellNmb;
		[ProtoMember(3)]
		public bool IsVsHero;
		[ProtoMember(4)]
		public ushort DateHash;
		[ProtoMember(5)]
		public bool IsRaise;
		[ProtoMember(6)]
		public byte BetSizingId;
		[ProtoMember(7)]
		public float ActionProfit;
		[ProtoMember(8)]
		public bool FacedRaiseOrBet;
	}
}
