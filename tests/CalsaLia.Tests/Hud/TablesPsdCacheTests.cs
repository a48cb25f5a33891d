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
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(file, TestHands.PokerStars(300000101, "Alpha") + TestHands.PokerStars(300000102, "Beta"));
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
