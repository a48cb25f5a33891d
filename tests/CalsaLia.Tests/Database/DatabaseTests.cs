using System;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Database
{
	/// <summary>
	/// A fresh database made by the program's own CreateDatabase on the server CALSALIA_TEST_PG names.
	/// </summary>
	public class TestDatabase : IConnectionProvider, IDisposable
	{
		public ServerConnection ServerConnection { get; }
		public string DatabaseName { get; } = "calsalia_test_" + Guid.NewGuid().ToString("N");

		public TestDatabase()
		{
			var cs = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("CALSALIA_TEST_PG") ?? "Server=127.0.0.1;Port=54329;User ID=postgres;Password=;");
			ServerConnection = new ServerConnection { Host = cs.Host, Port = cs.Port, User = cs.Username, Password = cs.Password ?? "" };
			DatabaseService.CreateDatabase(ServerConnection, DatabaseName);
			ConnectionProvider.IConnectionProvider = this;
		}

		public void Dispose() => PgDatabaseHelper.DropDatabase(ServerConnection, DatabaseName);
	}

	[Collection("CurrentDirectory")]
	public class DatabaseTests : IClassFixture<TestDatabase>
	{
		readonly TestDatabase _db;

		public DatabaseTests(TestDatabase db)
		{
			_db = db;
			ConnectionProvider.IConnectionProvider = db;
		}

		[Fact]
		public void CreatedDatabaseIsBuiltAndKeepsHandsAndDates()
		{
			Assert.True(PgDatabaseHelper.DatabaseExists(_db.DatabaseName, _db.ServerConnection));
			Assert.True(DatabaseService.IsBuilt(_db.ServerConnection, _db.DatabaseName));
			DatabaseService.UpdateDatabase();

			var before = DatabaseService.GetHandsCount();
			using (var copyIn = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				copyIn.Write(new HandLightParseResult { GameNumber = 11, Room = Rooms.PokerStars, DatePlayed = new DateTime(2020, 1, 2), HH = new StringBuilder("a") });
				copyIn.Write(new HandLightParseResult { GameNumber = 12, Room = Rooms.PokerStars, IsTourney = true, HH = new StringBuilder("b") });
			}
			Assert.Equal(before + 2, DatabaseService.GetHandsCount());
			Assert.True(DatabaseService.DatabaseContainsHand(11, Rooms.PokerStars));
			Assert.False(DatabaseService.DatabaseContainsHand(11, Rooms.Unrecognized));

			Assert.Equal(DateTime.MaxValue, DatabaseService.MinDatePlayed);
			DatabaseService.MinDatePlayed = new DateTime(2020, 1, 2, 3, 4, 5);
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), DatabaseService.MinDatePlayed);

			var players = new PlayersRepository();
			players.Load();
			Assert.True(players.CashHandsCount >= 1 && players.TourneyHandsCount >= 1);
		}

		[Fact]
		public void BaseStatsAreInsertedThenAddedUp()
		{
			var repository = new PlayersBaseStatsRepository();
			repository.UpdateBaseStats(new Player { Nickname = "O'Neil", BaseStats = new BaseStats { Hands = 1, VpipOpps = 1, VpipCases = 1 } }, Rooms.PokerStars);
			repository.FlushChanges();
			repository.UpdateBaseStats(new Player { Nickname = "O'Neil", BaseStats = new BaseStats { Hands = 1, VpipOpps = 1, PfrCases = 1 } }, Rooms.PokerStars);
			repository.FlushChanges();

			var loaded = new PlayersBaseStatsRepository();
			loaded.LoadInBackground();
			SpinWaitUntil(() => loaded.IsLoaded);
			var stats = loaded.Get("O'Neil", Rooms.PokerStars);
			Assert.Equal((2, 2, 1, 1), (stats.Hands, stats.VpipOpps, stats.VpipCases, stats.PfrCases));
		}

		[Fact]
		public void SideTrackerGivesOnlyHandsAddedSinceLastPoll()
		{
			"CREATE TABLE handhistories (handhistory_id serial, handhistory text, handtimestamp timestamp)".ExecuteNonQuery();
			"INSERT INTO handhistories (handhistory) VALUES ('a'), ('b')".ExecuteNonQuery();
			var service = new HM2Service(_db.DatabaseName, _db.ServerConnection);

			Assert.Empty(service.GetNewHands());
			"INSERT INTO handhistories (handhistory) VALUES ('c'), ('d')".ExecuteNonQuery();
			Assert.Equal(new[] { "c", "d" }, service.GetNewHands().ToArray());
			Assert.Empty(service.GetNewHands());
		}

		[Fact]
		public void HandsFromFilesAreImportedOnce()
		{
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache { ClearOnManualImportStopped = true });
			Workflow.RegisterInstance(new TournamentInfoRepository());
			const string hh = @"PokerStars Hand #{0}:  Hold'em No Limit ($0.5/$1 USD) - 2020/01/02 10:11:12
Table 'Alpha' 6-max Seat #1 is the button
Seat 1: Alice ($100 in chips)
Seat 2: Bob ($100 in chips)
Seat 3: Carl ($80 in chips)
Bob: posts small blind $0.5
Carl: posts big blind $1
*** HOLE CARDS ***
Dealt to Alice [Ah Kd]
Alice: raises $2 to $3
Bob: folds
Carl: folds
Uncalled bet ($2) returned to Alice
Alice collected $2.5 from pot
*** SUMMARY ***
Total pot $2.5 | Rake $0
Seat 1: Alice (button) collected ($2.5)

";
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(file, string.Format(hh, 300000001) + string.Format(hh, 300000002));
			try
			{
				var before = DatabaseService.GetHandsCount();
				var helper = new AutoImportHelper();
				Assert.Equal(2, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));
				Assert.True(DatabaseService.DatabaseContainsHand(300000002, Rooms.PokerStars));
				Assert.Equal(0, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));
				Assert.Equal(before + 2, DatabaseService.GetHandsCount());
			}
			finally
			{
				File.Delete(file);
			}
		}

		static void SpinWaitUntil(Func<bool> condition)
		{
			Assert.True(System.Threading.SpinWait.SpinUntil(condition, 10000));
		}
	}
}
