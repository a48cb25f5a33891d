/*
 * Keeps per-bet-sizing counters, keyed by a small numeric id, of how often a situation was reached
 * (Opps) and how often it was taken (Cases), plus summed profit and what the hero did next.
 * Increment is the write path: it finds or creates the entry for an id through
 * GetOrCreateCaseOppNextData, which grows the Datas array one slot at a time via
 * IncreaseDatasLength. The lookup methods search Datas linearly by Id and return null or an empty
 * CasesOpps when an id is absent. AddData merges another set in by Id, and Clone reuses it so
 * every entry of the copy is cloned.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Poker;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class BetSizingDataSet : ICloneable<BetSizingDataSet>
    {
        /// <summary>
        /// Holds at most one entry per Id, because every insertion searches by Id first; the order
        /// is insertion order.
        /// </summary>
        [ProtoMember(1)] public CasesOppsNextData[] Datas;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet AddData(BetSizingDataSet data)
        {
            // A source with no entries leaves this set unchanged.
            if (data.Datas == null) return this;

            // Entries are cloned rather than shared, so later increments on this set do not change
            // the source.
            if (Datas == null) Datas = data.Datas.Select(x => x.Clone()).ToArray();
            else
            {
                foreach (var otherCasesOppsNextData in data.Datas)
                {
                    var casesOppsNextData = Datas.FirstOrDefault(x => x.Id == otherCasesOppsNextData.Id);

                    if (casesOppsNextData == null)
                    {
                        // An id missing here is appended as a clone; a matching id is merged into
                        // the existing entry.
                        IncreaseDatasLength(Datas.Length + 1);
                        Datas[Datas.Length - 1] = otherCasesOppsNextData.Clone();
                    }
                    else casesOppsNextData.AddData(otherCasesOppsNextData);
                }
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOppsNextData GetOrCreateCaseOppNextData(int id)
        {
            // Ids above 63 throw; an accepted id is then stored as a byte.
            if (id > 63) throw new ArgumentException("bet sizing id can't be > 63");

            // With no array yet, a one-slot array is made and filled below, so an empty set and a
            // missing id share the same append path.
            if (Datas == null) Datas = new CasesOppsNextData[1];
            else
            {
                var res = Datas.FirstOrDefault(x => x.Id == id);
                if (res != null) return res;
                IncreaseDatasLength(Datas.Length + 1);
            }

            Datas[Datas.Length - 1] = new CasesOppsNextData() { Id = (byte)id };
            return Datas[Datas.Length - 1];
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOpps GetCaseOpp(int id)
        {
            var casesOppsNextData = Datas?.FirstOrDefault(x => x.Id == id);
            if (casesOppsNextData == null) return new CasesOpps();
            return casesOppsNextData.CaseOpps;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(int id, bool hitCase, bool hitOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            // Calls without an opportunity change nothing, so Opps counts only real opportunities.
            if (!hitOpp) return;

            // For example, Increment(5, true, true, ...) on an empty set creates entry 5 with
            // Cases 1 and Opps 1.
            CasesOppsNextData casesOppsNextData = GetOrCreateCaseOppNextData(id);
            casesOppsNextData.CaseOpps.Cases += hitCase ? 1 : 0;
            casesOppsNextData.CaseOpps.Opps++;

            if (hitCase) casesOppsNextData.ActionProfit += actionProfit;

            if (hitCase && hitedActionType != ActionTypes.None && nextHerosAction != null)
            {
                // The action the hero actually took counts as both case and opportunity; each
                // analog type returned for it counts only as an opportunity.
                casesOppsNextData.GetOrCreateNextAction().Increment(nextHerosAction.Type, true, true);

                foreach (ActionTypes actionType in nextHerosAction.Type.GetAnalogActionTypes())
                {
                    if (actionType == ActionTypes.Raise)
                    {
                        // Raise counts as an opportunity only when raising was possible.
                        if (!nextHerosAction.IsRaisePossible)
                            continue;
                    }
                    casesOppsNextData.GetOrCreateNextAction().Increment(actionType, false, true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncreaseDatasLength(int length)
        {
            // New slots start null, so each caller fills the last slot right after growing.
            CasesOppsNextData[] arr = new CasesOppsNextData[length];
            for (int i = 0; i < Datas.Length; i++)
                arr[i] = Datas[i];
            Datas = arr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData GetNexHerosAction(int id)
        {
            CasesOppsNextData casesOppsNextData = Datas?.FirstOrDefault(x => x.Id == id);
            // Returns null when the id has no entry.
            if (casesOppsNextData == null) return null;
            return casesOppsNextData.NextHerosAction;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue GetStatValue(int betSizingOptionShortId)
        {
            CasesOpps caseOpp = GetCaseOpp(betSizingOptionShortId);
            return StatValueHelper.GetStatValue(caseOpp.Cases, caseOpp.Opps);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOppsNextData GetCaseOppNextData(int shortBetSizingId)
        {
            return Datas?.FirstOrDefault(x => x.Id == shortBetSizingId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet().AddData(this);
        }
    }
}
