/*
 * Integration tests that write PokerStars hand histories into a temporary directory and import
 * them three ways: through the helper, through the import screen and through the folder-watching
 * worker. They then check the saved hands and the per-game-type statistics, both from the cache
 * and from the database. The constructor must run first: it points the static connection provider
 * at the shared database fixture, moves the current directory, saves a game-type config and
 * registers the services the import reads from Workflow. Dispose saves empty configs and removes
 * the directory. A last test checks that a worker whose handler throws ends as stopped.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Database
{
	[Collection("CurrentDirectory")]
	public class ImportTests : IClassFixture<TestDatabase>, IDisposable
	{
		/// <summary>
		/// One cash hand in which {0} is the hand number and {1} is the player in seat 1, who
		/// raises and wins the blinds. The trailing blank line separates hands when several copies
		/// are concatenated.
		/// </summary>
		const string Hh = @"PokerStars Hand #{0}:  Hold'em No Limit ($0.5/$1 USD) - 2020/01/02 10:11:12
Table 'Alpha' 6-max Seat #1 is the button
Seat 1: {1} ($100 in chips)
Seat 2: Bob ($100 in chips)
Seat 3: Carl ($80 in chips)
Bob: posts small blind $0.5
Carl: posts big blind $1
*** HOLE CARDS ***
{1}: raises $2 to $3
Bob: folds
Carl: folds
Uncalled bet ($2) returned to {1}
{1} collected $2.5 from pot
*** SUMMARY ***
Total pot $2.5 | Rake $0
Seat 1: {1} (button) collected ($2.5)

";
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;
		/// <summary>
		/// Imported no-limit cash hands should land under id 1; the tourney option and id 0 are
		/// expected to stay at zero hands.
		/// </summary>
		readonly GameTypeOption _cash = new GameTypeOption { Id = 1, GameType = new GameType { IsCash = true, IsNoLimit = true } };
		readonly GameTypeOption _tourney = new GameTypeOption { Id = 2, GameType = new GameType { IsTourney = true } };

		public ImportTests(TestDatabase db)
		{
			ConnectionProvider.IConnectionProvider = db;
			Environment.CurrentDirectory = _dir;
			new ConfigGameTypes { GameTypes = { _cash, _tourney } }.Save();
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			// One instance is registered under both types, so the statistics read through
			// IPlayerStatisticsDataProvider come from this same cache.
			var psdCache = new PsdCache { ClearOnManualImportStopped = true };
			Workflow.RegisterInstance(psdCache);
			Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);
			Workflow.RegisterInstance(new TournamentInfoRepository());
			Workflow.RegisterInstance(new ImportStateProvider());
		}

		public void Dispose()
		{
			new ConfigGameTypes().Save();
			new ConfigAutoImport().Save();
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// For example, player "Dora" with numbers 410000001 and 410000002 writes Dora.txt holding
		/// two hands. Each test uses its own player and numbers, so rows another test left in the
		/// shared database do not change its counts.
		/// </summary>
		string WriteHands(string folder, string player, params long[] numbers)
		{
			var file = Path.Combine(folder, player + ".txt");
			File.WriteAllText(file, string.Concat(Array.ConvertAll(numbers, x => Hh.Replace("{0}", x.ToString()).Replace("{1}", player))));
			return file;
		}

		[Fact]
		public void ImportedHandsGiveStatisticsUnderTheMatchingGameType()
		{
			var file = WriteHands(_dir, "Dora", 410000001, 410000002);
			var helper = new AutoImportHelper();
			Assert.Equal(2, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));

			var psd = Workflow.Get<IPlayerStatisticsDataProvider>().GetPsd("Dora".ToNicknameRoom(Rooms.PokerStars));
			Assert.Equal((2, 0, 0), (psd.GetHandsCount(_cash.Id), psd.GetHandsCount(_tourney.Id), psd.GetHandsCount(0)));
			Assert.Equal(_cash.Id, psd.GetMajorGameType(true).Id);
			Assert.NotNull(psd.GetGameTypeDataFull(_cash.Id));
			// The same count is read back from the database, not just from the cache.
			Assert.Equal(2, new PsdFromDatabaseProvider().GetPsd("Dora".ToNicknameRoom(Rooms.PokerStars)).GetHandsCount(_cash.Id));
		}

		[Fact]
		public async Task ImportScreenSavesTheHandsUnderANewImportNumberThenBuildsTheirStatistics()
		{
			// The number is read before importing, so the hands of this run are expected under the
			// next value.
			var importNumber = DatabaseService.GetIntValue(DatabaseService.ImportNumberKey);
			var file = WriteHands(_dir, "Erik", 410000011, 410000012, 410000013);
			var screen = new ImportViewModel();

			Assert.Equal(3, await screen.Import(new[] { file }));
			Assert.False(Workflow.Get<ImportStateProvider>().IsManualImportRunning);
			Assert.Equal(importNumber + 1, DatabaseService.GetIntValue(DatabaseService.ImportNumberKey));
			Assert.Equal(3L, "SELECT count(*) FROM handhistory WHERE import_number = @n".ExecuteQuery(dr => dr.GetInt64(0), null, new Npgsql.NpgsqlParameter("n", importNumber + 1)).Single());
			Assert.Equal(3, new PsdFromDatabaseProvider().GetPsd("Erik".ToNicknameRoom(Rooms.PokerStars)).GetHandsCount(_cash.Id));
			// Importing the same file again saves nothing, because all three hands are already
			// stored.
			Assert.Equal(0, await screen.Import(new[] { file }));
		}

		[Fact]
		public async Task HandsKeptAfterAStoppedImportHaveTheirStatisticsAndTheRestComeWithTheNextImport()
		{
			// Ninety-nine hands, numbered 430000001 to 430000099, so the import is still running
			// when Stop is called.
			var file = WriteHands(_dir, "Gina", Enumerable.Range(430000001, 99).Select(x => (long)x).ToArray());
			var screen = new ImportViewModel();
			var import = screen.Import(new[] { file });
			Assert.True(SpinWait.SpinUntil(() => screen.LightImport.HandsProcessedCount > 0, 20000));
			screen.Stop();
			var saved = await import;

			Assert.Equal(saved, new PsdFromDatabaseProvider().GetPsd("Gina".ToNicknameRoom(Rooms.PokerStars)).GetHandsCount(_cash.Id));
			// Whatever the stop left out comes with the next run. For example, if 40 were saved,
			// the second import returns 59 and the total reaches 99.
			Assert.Equal(99 - saved, await screen.Import(new[] { file }));
			Assert.Equal(99, new PsdFromDatabaseProvider().GetPsd("Gina".ToNicknameRoom(Rooms.PokerStars)).GetHandsCount(_cash.Id));
		}

		[Fact]
		public void WorkerImportsAFileDroppedIntoAnAutoImportFolder()
		{
			var folder = Directory.CreateDirectory(Path.Combine(_dir, "hands")).FullName;
			new ConfigAutoImport { AutoImportFolders = { folder } }.Save();
			var worker = new AutoImportWorker().Start();
			try
			{
				WriteHands(folder, "Fred", 410000021);
				Assert.True(SpinWait.SpinUntil(() => DatabaseService.DatabaseContainsHand(410000021, Rooms.PokerStars), 20000));
				Assert.True(AutoImportWorker.IsStarted);
			}
			finally
			{
				// Stopping in finally keeps the static IsStarted from staying true for later tests
				// when an assertion fails.
				worker.Stop();
			}
			Assert.False(AutoImportWorker.IsStarted);
		}

		class FailingWorker : EnumerationWorkerThreaded<int>
		{
			public FailingWorker() : base(new[] { 1, 2 }.AsEnumerable().GetEnumerator(), 1) { }
			/// <summary>
			/// Every item throws, so the run cannot complete normally.
			/// </summary>
			public override void Handle(int item) => throw new FormatException();
		}

		[Fact]
		public void ABuildThreadThatFailsEndsTheRunAsStoppedNotCompleted()
		{
			var worker = new FailingWorker();
			// TrySetResult keeps only the first of the two events, so the result tells which one
			// ended the run.
			var ended = new TaskCompletionSource<string>();
			worker.Completed += _ => ended.TrySetResult("completed");
			worker.Stopped += _ => ended.TrySetResult("stopped");
			worker.Start();
			Assert.True(ended.Task.Wait(20000));
			Assert.Equal("stopped", ended.Task.Result);
		}
	}
}
