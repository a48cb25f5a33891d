using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using CalsaLia.Tests.Database;

namespace CalsaLia.Tests.Hud
{
	public class TablesPsdCacheTests : IClassFixture<TestDatabase>
	{
		/// <summary>
		/// The table windows of the host: tables Alpha and Stand-in 1 are open.
		/// </summary>
		class OpenTables : IFindTable
		{
			public IntPtr FindTable(Hand hand) => new FindTableHelper().IsTableMatch(hand.TableName, hand.Room, "Alpha") ? new IntPtr(0x1234)
				: new FindTableHelper().IsTableMatch(hand.TableName, hand.Room, "Stand-in 1") ? new IntPtr(0x5678) : IntPtr.Zero;
		}

		/// <summary>
		/// A PokerMaster hand as the live capture saves it: Ann folds her small blind to Ben.
		/// </summary>
		const string PokerMasterHand = @"Game started at: 2020/01/02 10:11:12
Game ID: 440000001 1/2 PMS_Stand-in 1 (Hold'em) 6-max
Seat 1 is the button
Seat 1: Ann (200).
Seat 2: Ben (150).
Player Ann has small blind (1)
Player Ben has big blind (2)
Player Ann received a card.
Player Ann received a card.
Player Ben received a card.
Player Ben received a card.
Player Ann folds
Uncalled bet (1) returned to Ben
------ Summary ------
Pot: 2. Rake 0
Player Ann doesn't show cards. Bets: 0. Collects: 0. Wins: 0
Player Ben doesn't show cards. Bets: 0. Collects: 3. Wins: 0
Game ended at: 2020/01/02 10:11:12
";

		public TablesPsdCacheTests(TestDatabase db)
		{
			ConnectionProvider.IConnectionProvider = db;
		}

		[Fact]
		public void AutoImportedHandGivesItsTableThePlayersStatistics()
		{
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache { ClearOnManualImportStopped = true });
			Workflow.RegisterInstance(new TournamentInfoRepository());
			// Workflow registrations are shared, so the previous IFindTable is put back in
			// finally.
			var findTable = Workflow.Get<IFindTable>();
			Workflow.RegisterInstance<IFindTable>(new OpenTables());
			// The cache exists before the import, so it receives the imported hands.
			var tables = new TablesPsdCache();
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(file, TestHands.PokerStars(300000101, "Alpha") + TestHands.PokerStars(300000102, "Beta") + PokerMasterHand);
			try
			{
				var helper = new AutoImportHelper();
				// One file holds hands in two formats, and all three are imported.
				Assert.Equal(3, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));

				Assert.Equal(new[] { "Alice", "Bob", "Carl" }, tables.FindTableData(new IntPtr(0x1234)).Datas.Keys.OrderBy(x => x));
				Assert.Equal("Carl", tables.FindPsd(new TablePsdCacheId { TableHwnd = new IntPtr(0x1234) }, "Carl").Player.Nickname);
				Assert.Equal(new[] { "Ann", "Ben" }, tables.FindTableData(new IntPtr(0x5678)).Datas.Keys.OrderBy(x => x));
				// The Beta hand has no window, so only two tables get data.
				Assert.Equal(2, tables.TableDatas.Count);
			}
			finally
			{
				Workflow.RegisterInstance(findTable);
				File.Delete(file);
			}
		}
	}
}
