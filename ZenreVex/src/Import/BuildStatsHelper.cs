using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataModel.Statistics;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// Builds players' statistics from hands: tests each player's hand against the filters and counts the results.
	/// </summary>
	public class BuildStatsHelper
	{
		private readonly PsdCache _psdCache;
		private readonly List<Filter> _filters;
		private readonly PlayersBaseStatsRepository _baseStatsRepository;

		public BuildStatsHelper(PsdCache psdCache)
		{
			_psdCache = psdCache;
			// Filters are copied once, at construction. If the repositories are not registered,
			// there are no filters and a fresh base-stats repository is used.
			_filters = global::Common.Workflow.Get<Repository<Filter>>()?.ListObjects.ToList() ?? new List<Filter>();
			_baseStatsRepository = global::Common.Workflow.Get<PlayersBaseStatsRepository>() ?? new PlayersBaseStatsRepository();
		}

		/// <summary>
		/// Counts the hand in the statistics of each player dealt in and in the tournaments met.
		/// </summary>
		/// <param name="isAutoImport">Marks the players' statistics for the auto-import flush.</param>
		/// <param name="publishPsdChanged">Tells the tables' HUDs of each player's change.</param>
		public void HandleHand(Hand hand, bool isAutoImport, bool publishPsdChanged)
		{
			// Add keeps only the first tournament info per id.
			if (hand.IsTourney)
				global::Common.Workflow.Get<TournamentInfoRepository>()?.Add(hand.TournamentInfo);

			// Sitting-out players get no statistics and no event.
			foreach (var player in hand.Players.Where(x => !x.IsSittingOut))
			{
				var checkData = GetPlayerCheckData(hand, player, _filters);
				var psd = _psdCache.GetPsd(checkData.Player);
				// All of a player's updates happen under the psd lock. The event is published
				// after the lock is released.
				lock (psd)
				{
					UpdateFiltersData(psd, checkData, hand, true);
					UpdateCashWinData(psd, player, hand);
					if (hand.IsTourney)
						psd.HandsData.WinningsSummary.TournamentsWinData.HandsCount++;
					UpdateReportHandData(psd, player, hand, _baseStatsRepository);
					if (isAutoImport)
						psd.IsChangedByAutoImport = true;
				}

				if (publishPsdChanged)
					global::Common.Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(new PsdChangedEventArgs { Hand = hand, Player = checkData.Player, PlayerCheckData = checkData });
			}
		}

		/// <summary>
		/// Saves the statistics changed by auto import.
		/// </summary>
		public void SaveProgress()
		{
			_psdCache.FlushChangedByAutoImport();
		}

		public static PlayerCheckData GetPlayerCheckData(Hand hand, PlayerInHand player, IEnumerable<Filter> filters)
		{
			var result = new PlayerCheckData { Player = player.Nickname.ToNicknameRoom(hand.Room) };
			result.CheckDatas.AddRange(filters.Select(x => GetCheckFilterData(hand, player, x)));
			return result;
		}

		public static CheckFilterData GetCheckFilterData(Hand hand, PlayerInHand player, Filter filter)
		{
			var caseOpp = filter.Check(hand, player, out var hitedAction);
			var actions = hand.StreetDatas.SelectMany(x => x.Actions).ToList();
			// Actions after the hit action, in hand order across streets. Empty when nothing hit.
			var later = hitedAction == null ? new List<ActionInHand>() : actions.Skip(actions.IndexOf(hitedAction) + 1).ToList();
			var hero = hand.HeroPlayerByConfig;
			var data = new CheckFilterData
			{
				Hand = hand,
				PlayerInHand = player,
				Filter = filter,
				HitCaseOpp = new HitCaseOpp { Hit = caseOpp.Case, Case = caseOpp.Case, Opp = caseOpp.Opp },
				IsPreflopFilter = filter.IsPreflopFilter(),
				IsVsHero = hero != null && hero != player && hitedAction != null && hand.GetPlayersOnStreet(hitedAction.Street).Contains(hero),
				HitedAction = hitedAction,
				LastHerosActionTypeInFilter = filter.GetAllPlayerActions().LastOrDefault()?.Type,
				NextHerosAction = later.FirstOrDefault(x => x.Nickname == player.Nickname),
				NextVillainsAction = later.FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold)
			};
			// With no hit action, the profit and bet-sizing data stay at their defaults.
			// Otherwise, for example, AmountWonInHand 10, Invested 6, a hit action of 2 and the
			// player's later actions totalling 3 give an ActionProfit of 11.
			if (hitedAction == null)
				return data;
			// Chips put in before the decision are sunk: the action's profit counts only those from it on.
			data.ActionProfit = player.AmountWonInHand + player.Invested - hitedAction.AmountInvested
				- later.Where(x => x.Nickname == player.Nickname).Sum(x => x.AmountInvested);
			if (filter.BetSizing != null && !filter.BetSizing.DoNotCalculateBetSizingStats)
			{
				for (var i = 0; i < filter.BetSizing.BetSizingOptions.Count; i++)
				{
					var option = filter.BetSizing.BetSizingOptions[i];
					// An option is an opportunity only when the filter's is one and the option's
					// stage matches the hit street: preflop options for preflop actions, the
					// others for later streets.
					var opp = data.HitCaseOpp.Opp && (option.HandStage == HandStage.Preflop) == (hitedAction.Street == Streets.Preflop);
					// Ids are 1-based positions in the option list.
					data.BetSizingData.Add(new BetSizingCheckData { Id = i + 1, BetSizingOption = option, Opp = opp, Case = opp && HitsBetSizing(option, hitedAction) });
				}
			}
			return data;
		}

		private static bool HitsBetSizing(BetSizingOption option, ActionInHand action)
		{
			// The type must match. IsAllin requires an all-in action, and NotAllin rules one out.
			if (option.ActionType != action.Type || option.IsAllin && !action.IsAllin || option.NotAllin && action.IsAllin)
				return false;
			// Amount and stack use the same measure, chosen in order: ToPot, InM, ToPrevAction,
			// else big blinds.
			double amount = option.ToPot ? action.AmountToPot : option.InM ? action.AmountEffInM : option.ToPrevAction ? action.AmountToPrevAction : action.AmountEffInBB;
			// A zero pot before the action gives 0 instead of a division by zero. For example, a
			// stack of 50 into a pot of 20 gives 2.5.
			double stack = option.ToPot ? (action.EffPotBeforeAction > 0 ? action.EffStacksize / action.EffPotBeforeAction : 0)
				: option.InM ? action.EffStacksizeInM : option.ToPrevAction ? action.EffStacksizeToPrevAction : action.EffStacksizeInBB;
			// A missing range matches any value.
			return (option.AmountRange == null || option.AmountRange.Contains(amount, 1e-6))
				&& (option.StacksizeToXRange == null || option.StacksizeToXRange.Contains(stack, 1e-6));
		}

		/// <summary>
		/// Counts the hand in the player's stats of each of the user's game types the hand is of
		/// (ConfigGameTypes; 0 when it is of none) and of its hero, filter by filter.
		/// </summary>
		public static void UpdateFiltersData(PlayerStatisticsData data, PlayerCheckData playerCheckData, Hand hand, bool insert)
		{
			var hero = hand.HeroPlayerByConfig;
			// DefaultIfEmpty yields one default id, 0, so a hand of no configured game type is
			// still counted under 0.
			var gameTypeOptionIds = ConfigGameTypes.I.GameTypes.Where(x => x.GameType.Hits(hand)).Select(x => x.Id).DefaultIfEmpty();
			foreach (var gameTypeOptionId in gameTypeOptionIds)
			{
				// Stats are kept separately for each hero by config. A hand without one is keyed
				// with a null hero.
				var key = new GameTypeStatDataKey(gameTypeOptionId, hero == null ? (NicknameRoom?)null : hero.Nickname.ToNicknameRoom(hand.Room));
				var gameTypeData = data.GameTypeStatDatas.FirstOrDefault(x => x.Key.Equals(key));
				// Game type and filter entries are created on first use.
				if (gameTypeData == null)
					data.GameTypeStatDatas.Add(gameTypeData = new GameTypeStatData { Key = key });
				gameTypeData.HandsCount++;
				foreach (var checkData in playerCheckData.CheckDatas)
				{
					var statData = gameTypeData.GetStatData(checkData.Filter.Id);
					if (statData == null)
						gameTypeData.FilterStatDatas.Add((statData = new StatData()).ToFsd((ushort)checkData.Filter.Id));
					// HandleHand always passes insert as true.
					statData.Update(checkData, insert);
				}
			}
		}

		/// <summary>
		/// Adds a cash hand's winnings to the player's summary; tournament hands are not counted.
		/// </summary>
		public static void UpdateCashWinData(PlayerStatisticsData data, PlayerInHand player, Hand hand)
		{
			if (player == null || hand.IsTourney)
				return;
			data.HandsData.WinningsSummary.CashWinData += ReportHandData.FromHand(hand, player, hand.IdInDatabase, global::Common.Workflow.Get<PlayersBaseStatsRepository>() ?? new PlayersBaseStatsRepository());
		}

		public static void UpdateReportHandData(PlayerStatisticsData data, PlayerInHand player, Hand hand, PlayersBaseStatsRepository baseStatsRepository)
		{
			if (player == null)
				return;
			data.HandsData.ReportHandDatas.Add(ReportHandData.FromHand(hand, player, hand.IdInDatabase, baseStatsRepository));
		}
	}
}
