using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests.Replayer
{
	public class ReplayerTests
	{
		const string Hh = @"PokerStars Hand #200000101:  Hold'em No Limit ($0.5/$1 USD) - 2021/03/04 05:06:07
Table 'Gamma' 9-max Seat #1 is the button
Seat 1: Alice ($100 in chips)
Seat 2: Bob ($60 in chips)
Seat 3: Carl ($80 in chips)
Bob: posts small blind $0.5
Carl: posts big blind $1
*** HOLE CARDS ***
Dealt to Alice [Ah Kd]
Alice: raises $2 to $3
Bob: folds
Carl: calls $2
*** FLOP *** [2c 7d Kh]
Carl: checks
Alice: bets $4
Carl: calls $4
*** TURN *** [2c 7d Kh] [5s]
Carl: checks
Alice: bets $10
Carl: folds
Uncalled bet ($10) returned to Alice
Alice collected $14.5 from pot
*** SUMMARY ***
Total pot $14.5 | Rake $0
Board [2c 7d Kh 5s]
Seat 1: Alice (button) collected ($14.5)";

		/// <summary>
		/// Each seat reads "name bet stack"; the null for an inactive seat interpolates as empty,
		/// so only the seat to act gets the suffix.
		/// </summary>
		static string Seats(ReplayerHandViewModel hand) => string.Join(", ", hand.Seats.Select(x => $"{x.Nickname} {x.BetAmount} {x.Stacksize}{(x.IsActive ? " to act" : null)}"));

		[Fact]
		public void ParsedHandIsSteppedWithItsPotsBetsAndWinnersChips()
		{
			var hand = new ReplayerHandViewModel(Hand.FromHandHistory(Hh, null, null, null, true), "Alice", false);

			// Blinds stay as bets in front of Bob and Carl, not in the pot, until the street
			// closes.
			Assert.Equal((0.0, "Alice 0 100 to act, Bob 0.5 59.5, Carl 1 79"), (hand.Pot, Seats(hand)));
			Assert.Equal(2, hand.Seats[1].HiddenCards.Count);

			hand.OnSwitchStreet(Streets.Flop);
			// 6.5 = Alice 3 + Bob 0.5 + Carl 3.
			Assert.Equal(("2c7dKh", 6.5), (string.Concat(hand.BoardCards.Select(x => x.Abbreviation)), hand.Pot));
			Assert.Equal("Alice 0 97, Bob 0 59.5, Carl 0 77 to act", Seats(hand));
			Assert.Empty(hand.Seats[1].HiddenCards);

			hand.OnSkipToEnd();
			// Alice 100 - 7 + 14.5 = 107.5, since the uncalled $10 came back; Carl 80 - 7 = 73.
			Assert.Equal((14.5, "Alice 14.5 107.5, Bob 0 59.5, Carl 0 73"), (hand.Pot, Seats(hand)));

			hand.OnPreviousAction();
			// Stepping back puts the returned $10 back out as Alice's bet.
			Assert.Equal((14.5, "Alice 10 83, Bob 0 59.5, Carl 0 73"), (hand.Pot, Seats(hand)));
			Assert.Equal(Streets.Turn, hand.CurrentStreet);
		}
	}
}
