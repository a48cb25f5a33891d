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
		/// The table windows of the host: table Alpha is open.
		/// </summary>
		class OpenTables : IFindTable
		{
			public IntPtr FindTable(Hand hand) => hand.TableName == "Alpha" ? new IntPtr(0x1234) : IntPtr.Zero;
		}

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
			var findTable = Workflow.Get<IFindTable>();
			Workflow.RegisterInstance<IFindTable>(new OpenTables());
			var tables = new TablesPsdCache();
			const string hh = @"PokerStars Hand #{0}:  Hold'em No Limit ($0.1/$0.25 USD) - 2020/01/02 10:11:12
Table '{1}' 6-max Seat #1 is the button
Seat 1: Alice ($25 in chips)
Seat 2: Bob ($25 in chips)
Seat 3: Carl ($20 in chips)
Bob: posts small blind $0.1
Carl: posts big blind $0.25
*** HOLE CARDS ***
Dealt to Alice [Ah Kd]
Alice: raises $0.5 to $0.75
Bob: folds
Carl: folds
Uncalled bet ($0.5) returned to Alice
Alice collected $0.6 from pot
*** SUMMARY ***
Total pot $0.6 | Rake $0
Seat 1: Alice (button) collected ($0.6)

";
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(file, string.Format(hh, 300000101, "Alpha") + string.Format(hh, 300000102, "Beta"));
			try
			{
				var helper = new AutoImportHelper();
				Assert.Equal(2, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));

				Assert.Equal(new[] { "Alice", "Bob", "Carl" }, tables.FindTableData(new IntPtr(0x1234)).Datas.Keys.OrderBy(x => x));
				Assert.Equal("Carl", tables.FindPsd(new TablePsdCacheId { TableHwnd = new IntPtr(0x1234) }, "Carl").Player.Nickname);
				Assert.Single(tables.TableDatas);
			}
			finally
			{
				Workflow.RegisterInstance(findTable);
				File.Delete(file);
			}
		}
	}
}
