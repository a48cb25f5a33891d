using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;

namespace CalsaLia.Tests.Database
{
	public class PlayersTests : IClassFixture<TestDatabase>
	{
		public PlayersTests(TestDatabase db)
		{
			ConnectionProvider.IConnectionProvider = db;
		}

		[Fact]
		public void PlayersListRefreshesAfterImport()
		{
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache { ClearOnManualImportStopped = true });
			Workflow.RegisterInstance(new TournamentInfoRepository());
			var players = new PlayersRepository();
			Workflow.RegisterInstance(players);
			players.Load();

			var added = 0;
			var reloaded = new ManualResetEventSlim();
			Action<int> onAdded = x => added += x;
			// PlayersUpdated may come from other senders; only a reload of this repository counts.
			Action<object> onUpdated = x => { if (x == players) reloaded.Set(); };
			Workflow.EventAggregator.GetEvent<NewPlayersAdded>().Subscribe(onAdded);
			Workflow.EventAggregator.GetEvent<PlayersUpdated>().Subscribe(onUpdated);
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			File.WriteAllText(file, string.Format(DatabaseTests.PokerStarsHand, 300000201) + string.Format(DatabaseTests.PokerStarsHand, 300000202));
			try
			{
				var helper = new AutoImportHelper();
				Assert.Equal(2, helper.ImportNewHands(helper.GetHandsToImport(new[] { file })));
				// Alice, Bob and Carl are new, so 3 players are reported added.
				Assert.Equal(3, added);
				Assert.Equal((3, 2), (players.PlayersCount, players.CashHandsCount));
				// The hands count is already 2 after the import, before any reload.
				Assert.Equal(2, players.GetAllPlayers().Single(x => x.Player.Nickname == "Alice").WinningsSummary.CashWinData.HandsCount);

				// ManualImportStopped makes the repository reload.
				Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
				Assert.True(reloaded.Wait(10000));
				var alice = players.GetAllPlayers().Single(x => x.Player.Nickname == "Alice").WinningsSummary.CashWinData;
				// Alice nets 1.5 big blinds per hand: 2.5 collected after 3 in and 2 back, so 3.0
				// over two hands.
				Assert.Equal((2, 3.0), (alice.HandsCount, alice.AmountWonInBB));
			}
			finally
			{
				// The event aggregator is shared across tests, so handlers holding this test's
				// locals are removed.
				Workflow.EventAggregator.GetEvent<NewPlayersAdded>().Unsubscribe(onAdded);
				Workflow.EventAggregator.GetEvent<PlayersUpdated>().Unsubscribe(onUpdated);
				File.Delete(file);
			}
		}
	}
}
