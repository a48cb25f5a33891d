using System;
using Xunit;
using ZenreVex.Hud;

namespace CalsaLia.Tests.Hud
{
	public class DynamicMessageParserTests
	{
		[Fact]
		public void StartHandMessageGivesTableAndPlayers()
		{
			string Join(string separator, params string[] parts) => string.Join(separator, parts);
			// Fields are split by \x1F, players by \x1E and a player's fields by \x1D. The
			// two-field "EmptySeat" entry is dropped, leaving 2 players.
			var msg = Join("\x1F", "StartHand", "918273645", "4660", "0.5", "1", "0", "6",
				Join("\x1E", Join("\x1D", "0", "Alice", "100", "2", "1"), Join("\x1D", "1", "Bob", "50.5", "3", "0"), Join("\x1D", "2", "EmptySeat")));

			var start = (StartHandMessageData)DynamicMessageParser.Parse(msg, SideSoftware.StarsHelper);

			Assert.Equal(new IntPtr(4660), start.TableHwnd);
			Assert.Equal(0.5, start.SBAmount);
			Assert.Equal(2, start.Players.Count);
			// Seat index 0 comes out as SeatNmb 1. A fifth field of "1" gives IsSittingOut false
			// and "0" gives true.
			Assert.Equal((1, "Alice", 100.0, false), (start.Players[0].SeatNmb, start.Players[0].Nickname, start.Players[0].InitialStacksize, start.Players[0].IsSittingOut));
			Assert.True(start.Players[1].IsSittingOut);
		}
	}
}
