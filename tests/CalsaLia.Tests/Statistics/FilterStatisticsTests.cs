/*
 * Tests of filters and of statistic building over hands parsed from one template. In the template
 * Alice holds the button and Ah Kd, Bob and Carl post the blinds, and Dave acts first. CoOpen has
 * Dave raise, Alice and Carl call, then Alice raise the flop and win on the turn. BtnSteal has
 * Alice raise from the button while the blinds fold. Filters are checked directly, through the
 * required-stat builders, after a save and reload, and after conversion from the old format. Each
 * test runs in a fresh temporary current directory, and Dispose saves an empty board-group config.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Old = ConvertFrom2_0Lib.Old;

namespace CalsaLia.Tests.Statistics
{
	[Collection("CurrentDirectory")]
	public class FilterStatisticsTests : IDisposable
	{
		const string Head = "PokerStars Hand #{0}:  Hold'em No Limit ($0.5/$1 USD) - 2020/01/02 10:11:12\nTable 'Alpha' 6-max Seat #1 is the button\n"
			+ "Seat 1: Alice ($100 in chips)\nSeat 2: Bob ($100 in chips)\nSeat 3: Carl ($80 in chips)\nSeat 4: Dave ($120 in chips)\n"
			+ "Bob: posts small blind $0.5\nCarl: posts big blind $1\n*** HOLE CARDS ***\nDealt to Alice [Ah Kd]\n";

		const string CoOpenActions = "Dave: raises $2 to $3\nAlice: calls $3\nBob: folds\nCarl: calls $2\n*** FLOP *** [2c 7d Kh]\nCarl: checks\nDave: bets $6\n"
			+ "Alice: raises $12 to $18\nCarl: folds\nDave: calls $12\n*** TURN *** [2c 7d Kh] [5s]\nDave: checks\nAlice: bets $20\nDave: folds\nAlice collected $45.50 from pot\n";
		/// <summary>
		/// Both hands are parsed once for the class, as hands 200000001 and 200000002.
		/// </summary>
		static readonly Hand CoOpen = Parse(1, CoOpenActions);
		static readonly Hand BtnSteal = Parse(2, "Dave: folds\nAlice: raises $2 to $3\nBob: folds\nCarl: folds\nAlice collected $2.50 from pot\n");

		static Hand Parse(int number, string actions) => Hand.FromHandHistory(string.Format(Head, 200000000 + number) + actions, null, null, null, true);

		static PlayerInHand Player(Hand hand, string nickname) => hand.Players.First(x => x.Nickname == nickname);

		static CaseOpp Check(Filter filter, Hand hand, string nickname, out ActionInHand hited) => filter.Check(hand, Player(hand, nickname), out hited);

		readonly string _cwd = Environment.CurrentDirectory;

		public FilterStatisticsTests()
		{
			Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
		}

		public void Dispose()
		{
			new ConfigBoardGroups().Save();
			var dir = Environment.CurrentDirectory;
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(dir, true);
		}

		[Fact]
		public void FilterTestsActionsPerStreetAndPositions()
		{
			// Alice faces Dave's raise and calls, so she has both Case and Opp. Bob faces it and
			// folds, so he has Opp only. Dave made the raise, so he has no opportunity.
			var vsRaise = StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.PlayerCalls.Filter;
			var alice = Check(vsRaise, CoOpen, "Alice", out var hited);
			Assert.True(alice.Opp && alice.Case);
			Assert.Equal(ActionTypes.Call, hited.Type);
			var bob = Check(vsRaise, CoOpen, "Bob", out hited);
			Assert.True(bob.Opp && !bob.Case);
			Assert.Equal(ActionTypes.Fold, hited.Type);
			Assert.False(Check(vsRaise, CoOpen, "Dave", out hited).Opp);
			Assert.True(vsRaise.IsPreflopFilter());

			// In CoOpen the raise comes from Dave, not the button, so Carl has no opportunity. In
			// BtnSteal Bob is the small blind, and only Carl folding in the big blind counts as
			// the case.
			var fromBb = RequiredStatsBuilder.Build(RequiredStats.FoldToStealBBvsBTN).Filter;
			Assert.False(Check(fromBb, CoOpen, "Carl", out _).Opp);
			Assert.False(Check(fromBb, BtnSteal, "Bob", out _).Opp);
			Assert.True(Check(fromBb, BtnSteal, "Carl", out _).Case);

			// A flop bet followed by a raise. The hit reports Alice's raise to $18. Carl, who
			// folds to Dave's bet, gets the opportunity without the case.
			var flopRaise = new Filter { Streets = { new StreetFilterOptions { Street = Streets.Flop, ActionRows = {
				new ActionRow { Actions = { new ActionInFilter(ActionTypes.Bet, false) } },
				new ActionRow { Actions = { new ActionInFilter(ActionTypes.Raise, true) } } } } } };
			Assert.True(Check(flopRaise, CoOpen, "Alice", out hited).Case);
			Assert.Equal(18, hited.Amount);
			Assert.False(flopRaise.IsPreflopFilter());
			var carl = Check(flopRaise, CoOpen, "Carl", out _);
			Assert.True(carl.Opp && !carl.Case);
			// A preflop raise is now required too, and Alice only called preflop, so she loses the
			// opportunity.
			flopRaise.Streets.Insert(0, new StreetFilterOptions { Street = Streets.Preflop, ActionRows = { new ActionRow { Actions = { new ActionInFilter(ActionTypes.Raise, true) } } } });
			Assert.False(Check(flopRaise, CoOpen, "Alice", out _).Opp);
		}

		[Fact]
		public void StatisticsCountCasesAndOpportunitiesOfParsedHands()
		{
			// The filters get ids 1 to 3 in array order, and the statistics are read back by these
			// ids.
			var filters = new[] { RequiredStats.FoldToStealBBvsBTN, RequiredStats.CallToStealBBvsBTN, RequiredStats.FoldToStealSBvsBTN }
				.Select((x, i) => { var f = RequiredStatsBuilder.Build(x).Filter; f.Id = i + 1; return f; }).ToList();
			var carl = new PlayerStatisticsData();
			var bob = new PlayerStatisticsData();
			foreach (var hand in new[] { CoOpen, BtnSteal })
			{
				BuildStatsHelper.UpdateFiltersData(carl, BuildStatsHelper.GetPlayerCheckData(hand, Player(hand, "Carl"), filters), hand, true);
				BuildStatsHelper.UpdateFiltersData(bob, BuildStatsHelper.GetPlayerCheckData(hand, Player(hand, "Bob"), filters), hand, true);
			}
			// Carl: stat 1 comes from folding to the steal in BtnSteal only, giving (1,1). Stat 2,
			// the call against the same steal, gives (0,1). Stat 3 is for the small blind, which
			// Carl never is.
			var data = carl.GetGameTypeDataFull(0);
			Assert.Equal(2, data.HandsCount);
			Assert.Equal((1, 1), (data.GetStatData(1).Cases, data.GetStatData(1).Opportunities));
			Assert.Equal((0, 1), (data.GetStatData(2).Cases, data.GetStatData(2).Opportunities));
			Assert.Equal(0, data.GetOpportunities(3));
			var sb = bob.GetGameTypeDataFull(0).GetStatData(3);
			Assert.Equal((1, 1), (sb.Cases, sb.Opportunities));
			// Bob folds in the small blind to Alice's steal. Alice is the player dealt the shown
			// cards, and the assertion expects this opportunity counted once as against her.
			Assert.Equal(1, sb.VsHeroOpps);
		}

		[Fact]
		public void FoldCasesStayOutOfTheActionProfitAverageAndRecentHandsAreKeptByPeriod()
		{
			// Dated now, so that with DaysToKeepExtraStat set the fold counts as recent. CoOpen
			// keeps its 2020 date.
			var steal = Parse(5, "Dave: folds\nAlice: raises $2 to $3\nBob: folds\nCarl: folds\nAlice collected $2.50 from pot\n");
			steal.DatePlayed = DateTime.Now;
			var fold = BuildStatsHelper.GetCheckFilterData(steal, Player(steal, "Carl"), RequiredStatsBuilder.Build(RequiredStats.FoldToStealBBvsBTN).Filter);
			fold.DaysToKeepExtraStat = 7;
			var call = BuildStatsHelper.GetCheckFilterData(CoOpen, Player(CoOpen, "Carl"), StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.PlayerCalls.Filter);
			Assert.NotEqual(0, call.ActionProfit);

			var stat = new StatData().Update(fold).Update(call);

			// The average equals the call's profit alone, so the fold case added nothing to it.
			Assert.Equal((float)call.ActionProfit, stat.ActionProfitAverage);
			var period = stat.GetPeriodicalStatData();
			Assert.Equal((1, 1, 2), (period.Cases, period.Opps, period.Days));
		}

		[Fact]
		public void PartialPreflopRangeIsKeptBySaveAndLoad()
		{
			// One cell per starting-hand class in the 169-cell preflop grid; only Alice's Ah Kd
			// cell is set.
			var range = new bool[169];
			range[Player(CoOpen, "Alice").PocketCards.GetPreflopCellNmb()] = true;
			// The repository is loaded before SaveEntity and again after it, so the filter read
			// back as id 1 is the saved one.
			Workflow.RegisterInstance(new Repository<Filter>().Load());
			new Filter { Name = "AKo", HandStregth = new HandStrengthFilter { PreflopRange = range, IsFullPreflopRange = false } }.SaveEntity();
			Workflow.RegisterInstance(new Repository<Filter>().Load());
			// The same actions, but Alice holds 7c 2d, which lies outside the range.
			var seventyTwo = Hand.FromHandHistory(string.Format(Head, 200000003).Replace("[Ah Kd]", "[7c 2d]") + CoOpenActions, null, null, null, true);

			Assert.True(Check(1.GetFilter(), CoOpen, "Alice", out _).Case);
			Assert.False(Check(1.GetFilter(), seventyTwo, "Alice", out _).Opp);
		}

		[Fact]
		public void ConvertedFilterWithABoardGroupHitsOnlyFlopsOfTheGroup()
		{
			// An old-format group with id 2 matching flops of one suit is converted and saved.
			// Dispose saves an empty config afterwards.
			new Old.ConfigBoardGroups { BoardGroups = { new Old.BoardGroup { Id = 2, Name = "Monotone", FlopMask = Old.FlopBoard.AllThreeCardsOfOneSuit } } }.Convert().Save();
			var filter = FilterConverter.ConvertFilter(new Old.Filter { Id = 8, Name = "Monotone boards", BoardGroupsIds = { 2 } });
			// The replace changes both the flop and the turn lines, giving the flop 2h 7h Kh.
			// CoOpen's flop 2c 7d Kh is not in the group.
			var monotone = Parse(4, CoOpenActions.Replace("2c 7d", "2h 7h"));

			Assert.True(BuildStatsHelper.GetCheckFilterData(monotone, Player(monotone, "Alice"), filter).HitCaseOpp.Case);
			Assert.False(BuildStatsHelper.GetCheckFilterData(CoOpen, Player(CoOpen, "Alice"), filter).HitCaseOpp.Opp);
		}
	}
}
