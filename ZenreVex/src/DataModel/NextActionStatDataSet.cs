using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Cases and opportunities of the actions that follow a hit, one entry per action type and actor; Mask holds the
	/// action type in its low 3 bits and 8 for the hero.
	/// </summary>
	[ProtoContract]
	public class NextActionStatDataSet : ICloneable<NextActionStatDataSet>
	{
		[ProtoMember(1)]
		public List<NextActionStatData> Datas = new List<NextActionStatData>();

		public void Increment(bool isHero, ActionTypes actionType, bool hitCase, bool hitOpp)
		{
			GetOrCreate((byte)((isHero ? 8 : 0) | (int)actionType)).Increment(hitCase, hitOpp);
		}

		private NextActionStatData GetOrCreate(byte mask)
		{
			var data = Datas.FirstOrDefault(x => x.Mask == mask);
			if (data == null)
				Datas.Add(data = new NextActionStatData { Mask = mask });
			return data;
		}

		public NextActionStatDataSet AddData(NextActionStatDataSet data)
		{
			foreach (var other in data.Datas)
			{
				var own = GetOrCreate(other.Mask);
				own.Cases += other.Cases;
				own.Opps += other.Opps;
			}
			return this;
		}

		public NextActionStatDataSet Clone()
		{
			return new NextActionStatDataSet().AddData(this);
		}
	}

	/// <summary>
	/// Cases and opportunities of the hero's next action types.
	/// </summary>
	[ProtoContract]
	public class NextHerosActionsStatData : ICloneable<NextHerosActionsStatData>
	{
		[ProtoMember(1)]
		public NextActionStatDataSet Datas = new NextActionStatDataSet();

		public void Increment(ActionTypes actionType, bool hitCase, bool hitOpp)
		{
			Datas.Increment(true, actionType, hitCase, hitOpp);
		}

		public NextHerosActionsStatData AddData(NextHerosActionsStatData data)
		{
			Datas.AddData(data.Datas);
			return this;
		}

		public NextHerosActionsStatData Clone()
		{
			return new NextHerosActionsStatData().AddData(this);
		}
	}
}
