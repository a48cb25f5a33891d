using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CalsaLia.Tests.Database;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace CalsaLia.Tests.DataView
{
	[Collection("Database")]
	public class ReportsTests : IClassFixture<TestDatabase>
	{
		/// <summary>
		/// {0} game number, {1} small blind, {2} big blind, {3} time, {4} player, {5} the returned
		/// part of the raise, {6} raise-to and {7} pot. A big blind of 2 gives blinds 1/2, a raise
		/// to 6, 4 returned and a pot of 5.
		/// </summary>
		const string Hh = @"PokerStars Hand #{0}:  Hold'em No Limit (${1}/${2} USD) - 2021/03/04 {3}
Table 'Beta' 6-max Seat #1 is the button
Seat 1: {4} ($100 in chips)
Seat 2: Bob ($100 in chips)
Seat 3: Carl ($80 in chips)
Bob: posts small blind ${1}
Carl: posts big blind ${2}
*** HOLE CARDS ***
Dealt to {4} [Ah Kd]
{4}: raises ${5} to ${6}
Bob: folds
Carl: folds
Uncalled bet (${5}) returned to {4}
{4} collected ${7} from pot
*** SUMMARY ***
Total pot ${7} | Rake $0
Seat 1: {4} (button) collected (${7})

";

		public ReportsTests(TestDatabase db)
		{
			// The fixture database becomes the global provider before anything below is built or
			// imported.
			ConnectionProvider.IConnectionProvider = db;
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache());
			Workflow.RegisterInstance(new TournamentInfoRepository());
		}

		/// <summary>
		/// Writes each hand (game number, big blind, time) as a file and imports it; the count imported.
		/// </summary>
		static int Import(string player, params (long GameNumber, double BB, string Time)[] hands)
		{
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			// The invariant culture writes 0.25 with a dot on any machine. A big blind of 0.5
			// gives blinds 0.25/0.5, a raise to 1.5, 1 returned and a pot of 1.25.
			File.WriteAllText(file, string.Concat(hands.Select(x => string.Format(CultureInfo.InvariantCulture, Hh, x.GameNumber, x.BB / 2, x.BB, x.Time, player, x.BB * 2, x.BB * 3, x.BB * 2.5))));
			try
			{
				var helper = new AutoImportHelper();
				return helper.ImportNewHands(helper.GetHandsToImport(new[] { file }));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ReportsGiveTheChosenPlayersRowsSortedAfterAnImportWithNoPlayerChosen()
		{
			var reports = new ReportsWindowViewModel();
			reports.IsCashReportsSelected = true;

			Assert.Equal(4, Import("Reporter", (400000001, 2, "10:00:00"), (400000002, 0.5, "10:01:00"), (400000003, 1, "10:02:00"), (400000004, 0.5, "10:03:00")));
			// The player is chosen only after the import, so rows must appear for hands imported
			// while no player was selected.
			reports.PlayerDialog.SelectPlayer("Reporter".ToNicknameRoom(Rooms.PokerStars));

			var results = reports.SelectedCashReport;
			// The rows fill in asynchronously; this waits up to 10 seconds.
			Assert.True(System.Threading.SpinWait.SpinUntil(() => results.Rows.Count > 0, 10000));
			// Big blinds 0.5, 1 and 2 come out as BBAmount 50, 100 and 200, ascending, and the two
			// 0.5 hands share one row.
			Assert.Equal(new[] { (50, 2), (100, 1), (200, 1) }, results.Rows.Select(x => (((ReportGameType)x.Title).BBAmount, x.HandsCount)));
			// Each hand nets 1.5 big blinds: 2.5 collected after putting in 3 and getting 2 back.
			Assert.Equal(new[] { 3.0, 1.5, 1.5 }, results.Rows.Select(x => x.AmountWonInBb));
		}

		[Fact]
		public void SessionsAreSplitByPauses()
		{
			Assert.Equal(3, Import("Sessioner", (400000011, 1, "10:00:00"), (400000012, 1, "10:20:00"), (400000013, 1, "11:00:00")));
			var sessions = new SessionsWindowViewModel();
			sessions.IsTourneysMode = false;
			sessions.PlayerDialog.SelectPlayer("Sessioner".ToNicknameRoom(Rooms.PokerStars));

			var cash = sessions.CashSessions;
			Assert.True(System.Threading.SpinWait.SpinUntil(() => cash.Sessions.Count > 0, 10000));
			// 10:00 and 10:20 form one session, and the 40-minute pause before 11:00 starts the
			// next.
			Assert.Equal(new[] { (2, 3.0), (1, 1.5) }, cash.Sessions.Select(x => (x.HandsCount, x.AmountWonInBb)));
			Assert.Equal(new DateTime(2021, 3, 4, 10, 20, 0), cash.Sessions[0].End);
		}
	}
}
