using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CalsaLia.Tests.Database;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.RangeResearch
{
	[Collection("CurrentDirectory")]
	public class RangeReportTests : IClassFixture<TestDatabase>, IDisposable
	{
		/// <summary>
		/// {0} is the game number. The seats and blinds are the same in every hand.
		/// </summary>
		const string Head = "PokerStars Hand #{0}:  Hold'em No Limit ($0.5/$1 USD) - 2022/05/06 07:08:09\nTable 'Delta' 6-max Seat #1 is the button\n"
			+ "Seat 1: Alice ($90 in chips)\nSeat 2: Bob ($110 in chips)\nSeat 3: Carl ($70 in chips)\nSeat 4: Dave ($130 in chips)\n"
			+ "Bob: posts small blind $0.5\nCarl: posts big blind $1\n*** HOLE CARDS ***\n";

		// Calls of a raise: Alice calls, Bob and Carl fold; Bob calls, Carl folds; Carl calls, Alice and Bob fold.
		static readonly string[] Hands =
		{
			"Dave: raises $2 to $3\nAlice: calls $3\nBob: folds\nCarl: folds\n*** FLOP *** [2c 7d Kh]\nDave: bets $5\nAlice: folds\nUncalled bet ($5) returned to Dave\nDave collected $7.5 from pot\n",
			"Dave: folds\nAlice: raises $2 to $3\nBob: calls $2.5\nCarl: folds\n*** FLOP *** [3c 8d Qh]\nBob: checks\nAlice: bets $4\nBob: folds\nUncalled bet ($4) returned to Alice\nAlice collected $7 from pot\n",
			"Dave: raises $2 to $3\nAlice: folds\nBob: folds\nCarl: calls $2\n*** FLOP *** [4c 9d Jh]\nCarl: bets $4\nDave: folds\nUncalled bet ($4) returned to Carl\nCarl collected $6.5 from pot\n"
		};

		readonly string _cwd = Environment.CurrentDirectory;
		readonly List<GameTypeOption> _gameTypes = ConfigGameTypes.I.GameTypes;

		public RangeReportTests(TestDatabase db)
		{
			ConnectionProvider.IConnectionProvider = db;
			// Repositories save under the current directory, so each test runs in its own
			// temporary directory. Dispose deletes it and restores the old one.
			Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache { ClearOnManualImportStopped = true });
			Workflow.RegisterInstance(new TournamentInfoRepository());
			Workflow.RegisterInstance(new Repository<RangeReport>());
			Workflow.RegisterInstance(new Repository<PlayerAlias>());
			Workflow.RegisterInstance(new Repository<PopupProfile>());
			new RangeResearchModule().Init();
		}

		public void Dispose()
		{
			ConfigGameTypes.I.GameTypes = _gameTypes;
			var dir = Environment.CurrentDirectory;
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(dir, true);
		}

		[Fact]
		public void ReportOfACustomFilterIsBuiltOnImportedHandsForItsPlayersAndReopenedFromItsId()
		{
			// Game type 2 is cash without the no-limit flag, and the test expects the same counts
			// from it as from type 1.
			ConfigGameTypes.I.GameTypes = new List<GameTypeOption> { new GameTypeOption { Id = 1, GameType = new GameType { IsCash = true, IsNoLimit = true } }, new GameTypeOption { Id = 2, GameType = new GameType { IsCash = true } } };
			var file = Path.Combine(Environment.CurrentDirectory, "hands.txt");
			// Game numbers run 420000001 to 420000003 by index. Hands are separated by blank
			// lines.
			File.WriteAllText(file, string.Join("\n\n", Array.ConvertAll(Hands, x => string.Format(Head, 420000001 + Array.IndexOf(Hands, x)) + x)) + "\n\n");
			var import = new AutoImportHelper();
			Assert.Equal(3, import.ImportNewHands(import.GetHandsToImport(new[] { file })));
			var players = new PlayersRepository();
			players.Load();
			Workflow.RegisterInstance(players);

			var profile = new PopupProfile { Name = "Research" }.SaveEntity();
			var alias = new PlayerAlias { Name = "Alice and Carl", Players = { "Alice".ToNicknameRoom(Rooms.PokerStars), "Carl".ToNicknameRoom(Rooms.PokerStars) } }.SaveEntity();
			var callsRaise = StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.PlayerCalls.Filter;
			callsRaise.Id = 7;

			StatData Build(RangeReport report)
			{
				report.SaveEntity();
				var observer = new RangeReportBuildObserver(players.PlayersCount);
				var data = new RangeReportBuilder(observer).BuildReport(report, CancellationToken.None);
				Workflow.Get<IRangeResearchDbService>().SaveReport(new RangeReportResult { Data = data, Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now) });

				var context = SynchronizationContext.Current;
				// The view model is created with no synchronization context, so its work is not
				// posted to the test's context. The old context is put back right after, and the
				// result is polled for up to 10 seconds.
				SynchronizationContext.SetSynchronizationContext(null);
				// The report is reloaded from disk by its id, so the reopened view reads the saved
				// form.
				var reopened = new RangeReportViewModel(new Repository<RangeReport>().Load().ListObjects.Find(x => x.Id == report.Id));
				SynchronizationContext.SetSynchronizationContext(context);
				Assert.True(SpinWait.SpinUntil(() => reopened.Result != null, 10000));
				Assert.True(reopened.HasReportResult);
				Assert.Same(profile, reopened.Result.StatisticsViewContext.PopupProfile);
				return reopened.Result.StatisticsViewData.StatData;
			}

			var all = Build(new RangeReport { Name = "All", GameTypeOptionId = 1, PopupProfileId = profile.Id, CustomFilter = callsRaise });
			// Opportunities are the players who act after the raise: 3 + 2 + 3 = 8 (Dave folds
			// before Alice raises). Cases are Alice, Bob and Carl calling, which makes 3.
			Assert.Equal((3, 8), (all.Cases, all.Opportunities));
			var aliasOnly = Build(new RangeReport { Name = "Alias", GameTypeOptionId = 1, PopupProfileId = profile.Id, CustomFilter = callsRaise, AliasId = alias.Id });
			// For Alice and Carl only, the opportunities are 2 + 1 + 2 = 5, and the cases are
			// Alice in hand one and Carl in hand three.
			Assert.Equal((2, 5), (aliasOnly.Cases, aliasOnly.Opportunities));
			var secondGameType = Build(new RangeReport { Name = "Cash", GameTypeOptionId = 2, PopupProfileId = profile.Id, CustomFilter = callsRaise });
			Assert.Equal((3, 8), (secondGameType.Cases, secondGameType.Opportunities));
		}

		[Fact]
		public void ReportIsSavedWhenItsPlayersChangeWithNoGameTypeConfigured()
		{
			ConfigGameTypes.I.GameTypes = new List<GameTypeOption>();
			var viewModel = new RangeReportViewModel(new RangeReport { Name = "Fish" });

			// Changing the players saves the report at once, even with no game type configured,
			// which leaves GameTypeOptionId at 0.
			viewModel.IsFish = true;

			Assert.True(viewModel.Model.IsFish);
			Assert.Equal(0, viewModel.Model.GameTypeOptionId);
			Assert.Same(viewModel.Model, Workflow.Get<Repository<RangeReport>>().ListObjects[0]);
		}
	}
}
