/*
 * Holds counts, summed profit and next-action data for one board group, identified by
 * BoardGroupId. AddData adds another instance's counters into this one, and Clone builds a copy by
 * adding this instance into a new one that carries the same id.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Poker;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class BoardGroupStatData : ICloneable<BoardGroupStatData>
    {
        [ProtoMember(1)] public ushort BoardGroupId;
        [ProtoMember(2)] public int Cases;
        [ProtoMember(3)] public int Opportunites;
        [ProtoMember(4)] public NextHerosActionsStatData NextHerosActionsStatData;
        [ProtoMember(5)] public double ActionProfit;
        /// <summary>
        /// Mean profit per taken case, for example ActionProfit 30 over Cases 3 gives 10.
        /// </summary>
        public double ActionProfitAverage => ActionProfit / Cases;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            // Creates the next-action data on first use, so callers never get null.
            if (NextHerosActionsStatData == null) NextHerosActionsStatData = new NextHerosActionsStatData();
            return NextHerosActionsStatData;
        }

        public StatValue StatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(Cases, Opportunites); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData AddData(BoardGroupStatData data)
        {
            // The other instance's BoardGroupId is not checked or copied; the caller must merge
            // matching groups.
            Cases += data.Cases;
            Opportunites += data.Opportunites;

            if (data.NextHerosActionsStatData != null)
            {
                // Cloned when absent so the two instances do not share next-action data afterward.
                if (NextHerosActionsStatData == null)
                    NextHerosActionsStatData = data.NextHerosActionsStatData.Clone();
                else NextHerosActionsStatData.AddData(data.NextHerosActionsStatData);
            }

            ActionProfit += data.ActionProfit;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData Clone()
        {
            // BoardGroupId is set here because AddData does not copy it.
            return new BoardGroupStatData() { BoardGroupId = BoardGroupId }.AddData(this);
        }
    }
}
