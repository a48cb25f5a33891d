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

		/// <summary>
		/// The ids of the hands where the player raised (true), called (false) or either (null), each
		/// once.
		/// </summary>
		public List<int> GetHandsIdsAll(bool? isRaise)
		{
			return PreflopCellDatas.Where(x => isRaise == null || x.IsRaise == isRaise).Select(x => x.HandId).Distinct().ToList();
		}

		/// <summary>
		/// The hands of each cell split into raises and calls: only cells in range (when given), without
		/// the hands that faced a raise or bet when excludeIfFacedRaiseOrBet, newest first when toSort,
		/// and each hand once per cell when distinct. With forceVpipPfrCalculation only the densest
		/// cells are kept, as many as make up vpip percent of all combinations.
		/// </summary>
		public PreflopDiagramDataProxy GetDataProxy(bool forceVpipPfrCalculation, int vpip, bool toSort, bool[] range, bool excludeIfFacedRaiseOrBet, bool distinct)
		{
			var proxy = new PreflopDiagramDataProxy();
			var hands = PreflopCellDatas.Where(x => (range == null || range[x.CellNmb]) && !(excludeIfFacedRaiseOrBet && x.FacedRaiseOrBet));
			foreach (var hand in toSort ? hands.Reverse() : hands)
			{
				var cells = hand.IsRaise ? proxy.RaiseHands : proxy.CallHands;
				if (!cells.TryGetValue(hand.CellNmb, out var ids))
					cells.Add(hand.CellNmb, ids = new List<int>());
				if (!distinct || !ids.Contains(hand.HandId))
					ids.Add(hand.HandId);
			}

			if (forceVpipPfrCalculation)
			{
				int combos = 0;
				var kept = proxy.RaiseHands.Keys.Union(proxy.CallHands.Keys)
					.OrderByDescending(x => (proxy.GetHands(true, x).Count + proxy.GetHands(false, x).Count) / (double)DataView.PreflopDiagramHelper.GetCellWeight(x))
					.TakeWhile(x => (combos += DataView.PreflopDiagramHelper.GetCellWeight(x)) <= 1326 * vpip / 100.0)
					.ToList();
				foreach (var cell in proxy.RaiseHands.Keys.Union(proxy.CallHands.Keys).Except(kept).ToList())
				{
					proxy.RaiseHands.Remove(cell);
					proxy.CallHands.Remove(cell);
				}
			}
			return proxy;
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
	/// The hand ids of a preflop diagram by cell number, raises and calls apart.
	/// </summary>
	public class PreflopDiagramDataProxy
	{
		public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();
		public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();

		/// <summary>
		/// The cell's raise or call hands; an empty list for a cell without any.
		/// </summary>
		public List<int> GetHands(bool isRaise, byte cellNmb)
		{
			return (isRaise ? RaiseHands : CallHands).TryGetValue(cellNmb, out var hands) ? hands : new List<int>();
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
