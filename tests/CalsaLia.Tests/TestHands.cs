namespace CalsaLia.Tests
{
	/// <summary>
	/// Hand histories for the tests.
	/// </summary>
	public static class TestHands
	{
		/// <summary>
		/// A PokerStars cash hand at 0.1/0.25 of Alice, Bob and Carl, that Alice wins before the flop.
		/// </summary>
		public static string PokerStars(long gameNumber, string table) => string.Format(Hand, gameNumber, table);

		const string Hand = @"PokerStars Hand #{0}:  Hold'em No Limit ($0.1/$0.25 USD) - 2020/01/02 10:11:12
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
	}
}
