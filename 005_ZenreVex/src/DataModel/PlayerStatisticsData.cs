using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// All statistics of a player: stats per game type option and hero, and tournament summaries.
	/// </summary>
	[ProtoContract]
	public class PlayerStatisticsData
	{
		[ProtoMember(1)]
		public NicknameRoom Player;
		[ProtoMember(2)]
		public List<GameTypeStatData> GameTypeStatDatas = new List<GameTypeStatData>();
		[ProtoMember(3)]
		public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries();

		public PlayerHandsData HandsData = new PlayerHandsData();

		public bool IsPartial;
		public bool IsChangedByAutoImport;

		public int TotalHandsCount => GameTypeStatDatas.Sum(x => x.HandsCount);

		public int GetHandsCount(int gameTypeOptionId)
		{
			return GameTypeStatDatas.Where(x => x.Key.GameTypeOptionId == gameTypeOptionId).Sum(x => x.HandsCount);
		}

		/// <summary>
		/// The stats of a game type option merged over all heroes; null when the player has none.
		/// </summary>
		public GameTypeStatData GetGameTypeDataFull(int gameTypeOptionId)
		{
			GameTypeStatData result = null;
			foreach (var data in GameTypeStatDatas.Where(x => x.Key.GameTypeOptionId == gameTypeOptionId))
				result = (result ?? new GameTypeStatData { Key = new GameTypeStatDataKey(gameTypeOptionId, null) }).AddData(data);
			return result;
		}
	}
}
