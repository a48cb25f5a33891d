using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// The stat data of one filter, by the filter's id.
	/// </summary>
	[ProtoContract(SkipConstructor = true)]
	public class FilterStatData
	{
		[ProtoMember(1)]
		public ushort FilterShortId;
		[ProtoMember(2)]
		public StatData StatData;

		public FilterStatData(ushort filterShortId, StatData statData)
		{
			FilterShortId = filterShortId;
			StatData = statData;
		}
	}
}
