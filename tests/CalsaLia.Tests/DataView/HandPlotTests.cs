using System.Linq;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.DataView
{
	public class HandPlotTests
	{
		/// <summary>
		/// Dan raises to 3 and Alice calls, while the blinds fold. The flop pot is 3 + 3 + 0.5 + 1
		/// = 7.5 with two players left.
		/// </summary>
		const string Hh = @"PokerStars Hand #500000001:  Hold'em No Limit ($0.5/$1 USD) - 2021/03/04 10:00:00
Table 'Gamma' 6-max Seat #1 is the button
Seat 1: Alice ($100 in chips)
Seat 2: Bob ($100 in chips)
Seat 3: Carl ($100 in chips)
Seat 4: Dan ($100 in chips)
Bob: posts small blind $0.5
Carl: posts big blind $1
*** HOLE CARDS ***
Dealt to Alice [Ah Kd]
Dan: raises $2 to $3
Alice: calls $3
Bob: folds
Carl: folds
*** FLOP *** [2c 7d 9h]
Dan: checks
Alice: bets $4
Dan: calls $4
*** TURN *** [2c 7d 9h] [Js]
Dan: checks
Alice: checks
*** RIVER *** [2c 7d 9h Js] [3s]
Dan: checks
Alice: checks
*** SHOW DOWN ***
Dan: shows [Qs Qd] (a pair of Queens)
Alice: shows [Ah Kd] (high card Ace)
Dan collected $15.5 from pot
*** SUMMARY ***
Total pot $15.5 | Rake $0
Board [2c 7d 9h Js 3s]
Seat 1: Alice (button) showed [Ah Kd] and lost with high card Ace
Seat 4: Dan showed [Qs Qd] and won ($15.5) with a pair of Queens";

		[Fact]
		public void PlotOfAHandHasItsStreetsFoldsInARowAndShowdown()
		{
			var plot = HandPlotInfo.FromHand(Hand.FromHandHistory(Hh, null, null, null, true));

			// The limit type is written before the game name.
			Assert.Equal("No Limit Hold'em $0.5/$1", plot.GameTypeString);
			Assert.Equal(new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }, plot.StreetInfos.Select(x => x.Street));
			var preflop = plot.StreetInfos[0].Actions;
			Assert.Equal(new[] { ("Dan", ActionTypes.Raise, 3.0), ("Alice", ActionTypes.Call, 3.0) }, preflop.OfType<SingleActionHandPlotInfo>().Select(x => (x.Nickname, x.Type, x.Amount)));
			// Bob and Carl fold one after another, so they collapse into one entry with a count of
			// 2, placed after the two single actions.
			Assert.Equal(2, Assert.IsType<MultipleFoldsActionHandPlotInfo>(preflop[2]).FoldsCount);
			Assert.Equal((2, 7.5, 3), (plot.StreetInfos[1].PlayersCount, plot.StreetInfos[1].Pot, plot.StreetInfos[1].Board.Count));
			Assert.True(plot.Showdown.HasShowdown);
			// Each player put in 3 + 4 = 7. Alice loses 7, and Dan wins 15.5 − 7 = 8.5. Both
			// showed their cards.
			Assert.Equal(new[] { ("Alice", -7.0, true), ("Dan", 8.5, true) }, plot.Showdown.PlayerResults.Select(x => (x.Nickname, x.AmountWon, x.HasKnownCards)).OrderBy(x => x.Nickname));
		}
	}
}
