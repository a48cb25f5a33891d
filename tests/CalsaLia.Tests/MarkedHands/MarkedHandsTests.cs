using System;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLia.Tests.Database;

namespace CalsaLia.Tests.MarkedHands
{
	[Collection("CurrentDirectory")]
	public class MarkedHandsTests : IClassFixture<TestDatabase>, IDisposable
	{
		readonly string _cwd = Environment.CurrentDirectory;
		readonly string _dir = Directory.CreateTempSubdirectory().FullName;

		public MarkedHandsTests(TestDatabase db)
		{
			// The connection provider is static and shared with other users of the database
			// fixture.
			ConnectionProvider.IConnectionProvider = db;
			Environment.CurrentDirectory = _dir;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _cwd;
			Directory.Delete(_dir, true);
		}

		static Hand Save(long gameNumber)
		{
			using (var copyIn = new SaveHandLightServiceCopyIn(0))
				copyIn.Write(new HandLightParseResult { GameNumber = gameNumber, Room = Rooms.PokerStars, HH = new StringBuilder(TestHands.PokerStars(gameNumber, "Alpha")) });
			// Single requires the game number to be unique among hands in the shared database.
			var id = $"SELECT hh_id FROM handhistory WHERE game_number = {gameNumber}".ExecuteQuery(dr => dr.GetInt32(0)).Single();
			return new[] { id }.ToHandsFromDatabase(true, true).Single();
		}

		[Fact]
		public void MarkedHandsAreListedNewestFirstAndUnmarkedHandsLeaveTheList()
		{
			var (first, second) = (Save(400000001), Save(400000002));
			var provider = new MarkedHandsProvider().Load();
			var registered = Workflow.Get<IMarkedHandsProvider>();
			Workflow.RegisterInstance<IMarkedHandsProvider>(provider);
			try
			{
				provider.Mark(first);
				provider.Mark(second);
				var window = new MarkedHandsWindowViewModel();
				// The most recently marked hand is listed first.
				Assert.Equal(new long[] { 400000002, 400000001 }, window.MarkedHands.Select(x => x.Hand.GameNumber));

				provider.Unmark(second);
				Assert.Equal(new long[] { 400000001 }, window.MarkedHands.Select(x => x.Hand.GameNumber));
				// A freshly loaded provider also lacks the unmarked hand, so the unmark was
				// persisted.
				Assert.Equal(new long[] { 400000001 }, new MarkedHandsProvider().Load().GetMarkedHands().Select(x => x.GameNumber));

				// Undo puts the unmarked hand back at its former place at the top.
				window.UndoCommand.Execute(null);
				Assert.Equal(new long[] { 400000002, 400000001 }, window.MarkedHands.Select(x => x.Hand.GameNumber));
			}
			finally
			{
				Workflow.RegisterInstance(registered);
			}
		}
	}
}
