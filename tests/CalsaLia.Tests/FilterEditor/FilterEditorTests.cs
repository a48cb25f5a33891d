using System;
using System.IO;
using System.Linq;
using System.Text;
using CalsaLia.Tests.Database;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.FilterEditor;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.FilterEditor
{
	[Collection("CurrentDirectory")]
	public class FilterEditorTests : IClassFixture<TestDatabase>
	{
		/// <summary>
		/// {0} is the game number. Dave sits after the big blind, so he acts first preflop.
		/// </summary>
		const string Head = "PokerStars Hand #{0}:  Hold'em No Limit ($0.5/$1 USD) - 2020/01/02 10:11:12\nTable 'Alpha' 6-max Seat #1 is the button\n"
			+ "Seat 1: Alice ($100 in chips)\nSeat 2: Bob ($100 in chips)\nSeat 3: Carl ($80 in chips)\nSeat 4: Dave ($120 in chips)\n"
			+ "Bob: posts small blind $0.5\nCarl: posts big blind $1\n*** HOLE CARDS ***\nDealt to Alice [Ah Kd]\n";

		readonly TestDatabase _db;

		public FilterEditorTests(TestDatabase db)
		{
			_db = db;
		}

		[Fact]
		public void FilterMadeInTheFilterEditorIsSavedAndFindsTheHandsItDescribes()
		{
			var cwd = Environment.CurrentDirectory;
			var dir = Directory.CreateTempSubdirectory().FullName;
			try
			{
				Environment.CurrentDirectory = dir;
				// The custom server is set to the fixture database in the temporary folder and
				// reset to defaults in finally.
				new ConfigDbServer().SetCustomServer(_db.ServerConnection, _db.DatabaseName).Save();
				ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
				// Hands are written straight to the database without parsing through the import.
				using (var copyIn = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
				{
					copyIn.Write(new HandLightParseResult { GameNumber = 400000001, Room = Rooms.PokerStars, HH = new StringBuilder(string.Format(Head, 400000001)
						+ "Dave: raises $2 to $3\nAlice: calls $3\nBob: folds\nCarl: folds\n*** FLOP *** [2c 7d Kh]\nDave: bets $6\nAlice: folds\nDave collected $7.50 from pot\n") });
					copyIn.Write(new HandLightParseResult { GameNumber = 400000002, Room = Rooms.PokerStars, HH = new StringBuilder(string.Format(Head, 400000002)
						+ "Dave: folds\nAlice: raises $2 to $3\nBob: folds\nCarl: folds\nAlice collected $2.50 from pot\n") });
				}
				Workflow.RegisterInstance(new Repository<Filter>().Load());

				var editor = new FilterViewModel(new Filter()) { Name = "Calls a first raise" };
				var preflop = editor.Actions.PreflopOptions;
				// Three rows are added and only the first two get an action; the third stays
				// empty.
				preflop.AddActionRowCommand.Execute(null);
				preflop.AddActionRowCommand.Execute(null);
				preflop.AddActionRowCommand.Execute(null);
				preflop.ActionRows[0].AddActionCommand.Execute(FilterActionTypes.VillainRaises);
				// In hand 400000001 Dave's raise is the first non-fold action and Alice calls it.
				// In 400000002 Dave folds before Alice raises, so that hand must not match.
				preflop.ActionRows[0].Actions[0].IsFirstNonFoldActionOnStreet = true;
				preflop.ActionRows[1].AddActionCommand.Execute(FilterActionTypes.PlayerCalls);
				Assert.False(editor.Actions.IsDefault);
				editor.GetModel().SaveEntity();

				// The filter is reloaded by name, so the search runs on what was saved and not on
				// the editor's model.
				var search = new TestFilterViewModel(new Repository<Filter>().Load().FindOrThrow("Calls a first raise"));
				search.FindMoreHandsCommand.Execute(null);
				Assert.Equal(new[] { (400000001L, "Alice") }, search.HitedHands.Select(x => (x.Hand.GameNumber, x.HitedPlayer)).ToArray());
			}
			finally
			{
				new ConfigDbServer().Save();
				Environment.CurrentDirectory = cwd;
				Directory.Delete(dir, true);
			}
		}
	}
}
