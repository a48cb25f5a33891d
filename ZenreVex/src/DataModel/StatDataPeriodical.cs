using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Cases and opportunities of the hands played between two date hashes.
	/// </summary>
	[ProtoContract]
	public class StatDataPeriodical : ICloneable<StatDataPeriodical>
	{
		[ProtoMember(1)]
		public ushort Cases;
		[ProtoMember(2)]
		public ushort Opps;
		[ProtoMember(3)]
		public ushort StartDate;
		[ProtoMember(4)]
		public ushort EndDate;

		public StatDataPeriodical AddData(StatDataPeriodical data)
		{
			Cases += data.Cases;
			Opps += data.Opps;
			return this;
		}

		public StatDataPeriodical Clone()
		{
			return new StatDataPeriodical { StartDate = StartDate, EndDate = EndDate }.AddData(this);
		}
	}
}
