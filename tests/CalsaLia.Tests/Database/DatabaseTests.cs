using System;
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

		static void SpinWaitUntil(Func<bool> condition)
		{
			Assert.True(System.Threading.SpinWait.SpinUntil(condition, 10000));
		}
	}
}
