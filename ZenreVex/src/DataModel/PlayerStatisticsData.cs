using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Model;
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

		/// <summary>
		/// Reads only the player and his stats per game type, leaving out the tournament summaries.
		/// </summary>
		public static readonly TypeModel RangeReseachTypeModel = CreateRangeResearchTypeModel();

		private static TypeModel CreateRangeResearchTypeModel()
		{
			var model = RuntimeTypeModel.Create();
			model.Add(typeof(PlayerStatisticsData), false).Add(1, nameof(Player)).Add(2, nameof(GameTypeStatDatas));
			return model;
		}

		public bool IsPartial;
		public bool IsChangedByAutoImport;

		public int TotalHandsCount => GameTypeStatDatas.Sum(x => x.HandsCount);

		public int GetHandsCount(int gameTypeOptionId)
		{
			return GameTypeStatDatas.Where(x => x.Key.GameTypeOptionId == gameTypeOptionId).Sum(x => x.HandsCount);
		}

		/// <summary>
		/// The cash (or tournament) game type option the player has most hands in; null when he
		/// has none there.
		/// </summary>
		public GameTypeOption GetMajorGameType(bool isCash)
		{
			return ConfigGameTypes.I.GameTypes.Where(x => x.GameType.IsCash == isCash && GetHandsCount(x.Id) > 0)
				.OrderByDescending(x => GetHandsCount(x.Id)).FirstOrDefault();
		}

		public bool HasCashDatas() => GetMajorGameType(true) != null;

		public bool HasTourneyDatas() => GetMajorGameType(false) != null;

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
