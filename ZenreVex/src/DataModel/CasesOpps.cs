using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class CasesOpps
	{
		[ProtoMember(1)]
		public int Cases;
		[ProtoMember(2)]
		public int Opps;

		public CasesOpps AddData(CasesOpps data)
		{
			Cases += data.Cases;
			Opps += data.Opps;
			return this;
		}
	}

	/// <summary>
	/// Cases and opportunities of one bet sizing (by its short id), with the profit of its cases and the hero's next actions.
	/// </summary>
	[ProtoContract]
	public class CasesOppsNextData : ICloneable<CasesOppsNextData>
	{
		[ProtoMember(1)]
		public byte Id;
		[ProtoMember(2)]
		public CasesOpps CaseOpps = new CasesOpps();
		[ProtoMember(3)]
		public double ActionProfit;
		[ProtoMember(4)]
		public NextHerosActionsStatData NextHerosAction;

		public NextHerosActionsStatData GetOrCreateNextAction()
		{
			if (NextHerosAction == null)
				NextHerosAction = new NextHerosActionsStatData();
			return NextHerosAction;
		}

		public CasesOppsNextData AddData(CasesOppsNextData data)
		{
			CaseOpps.AddData(data.CaseOpps);
			ActionProfit += data.ActionProfit;
			if (data.NextHerosAction != null)
				GetOrCreateNextAction().AddData(data.NextHerosAction);
			return this;
		}

		public CasesOppsNextData Clone()
		{
			return new CasesOppsNextData { Id = Id }.AddData(this);
		}
	}
}
