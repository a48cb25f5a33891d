using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// A player's stats in one game type option (for one hero): hands count and the stat data of each filter.
	/// </summary>
	[ProtoContract]
	public class GameTypeStatData
	{
		[ProtoMember(1)]
		public GameTypeStatDataKey Key;
		[ProtoMember(2)]
		public int HandsCount;
		[ProtoMember(3)]
		public List<FilterStatData> FilterStatDatas = new List<FilterStatData>();

		public StatData GetStatData(int filterId)
		{
			return FilterStatDatas.FirstOrDefault(x => x.FilterShortId == filterId)?.StatData;
		}

		public int GetOpportunities(int filterId)
		{
			return GetStatData(filterId)?.Opportunities ?? 0;
		}

		/// <summary>
		/// Adds the hands count and each filter's stat data; a filter missing here gets a copy.
		/// </summary>
		public GameTypeStatData AddData(GameTypeStatData data)
		{
			HandsCount += data.HandsCount;
			foreach (var filterStatData in data.FilterStatDatas)
			{
				var statData = GetStatData(filterStatData.FilterShortId);
				if (statData != null)
					statData.AddData(filterStatData.StatData);
				else
					FilterStatDatas.Add(new StatData().AddData(filterStatData.StatData).ToFsd(filterStatData.FilterShortId));
			}
			return this;
		}
	}
}
