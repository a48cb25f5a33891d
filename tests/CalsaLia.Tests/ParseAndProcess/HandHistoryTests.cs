using System;
using System.Globalization;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ParseAndProcess
{
	public class HandHistoryTests
	{
		/// <summary>
		/// Worked numbers: the pot is 0.5 + 3 + 3 + 3 preflop plus 18 + 18 on the flop, which is
		/// 45.5. Alice's returned $20 is not in it. Alice put in 21 and collected 45.5, so she is
		/// up 24.5.
		/// </summary>
		const string PokerStars = @"PokerStars Hand #200000001:  Hold'em No Limit ($0.5/$1 USD) - 2020/01/02 10:11:12
Table 'Alpha' 6-max Seat #1 is the button
Seat 1: Alice ($100 in chips)
Seat 2: Bob ($100 in chips)
Seat 3: Carl ($80 in chips)
Seat 4: Dave ($120 in chips)
Bob: posts small blind $0.5
Carl: posts big blind $1
*** HOLE CARDS ***
Dealt to Alice [Ah Kd]
Dave: raises $3 to $3
Alice: calls $3
Bob: folds
Carl: calls $2
*** FLOP *** [2c 7d Kh]
Carl: checks
Dave: bets $6
Alice: raises $18 to $18
Carl: folds
Dave: calls $12
*** TURN *** [2c 7d Kh] [5s]
Dave: checks
Alice: bets $20
Dave: folds
Uncalled bet ($20) returned to Alice
Alice collected $45.5 from pot
*** SUMMARY ***
Total pot $45.5 | Rake $0
Board [2c 7d Kh 5s]
Seat 1: Alice collected ($45.5)
Seat 2: Bob folded
Seat 3: Carl folded
Seat 4: Dave folded";

		/// <summary>
		/// The last argument makes a failure throw HandProcessingException instead of returning
		/// null (see UnreadableHandIsNullOrThrows).
		/// </summary>
		static Hand Parse(string hh) => Hand.FromHandHistory(hh, null, null, null, true);

		/// <summary>
		/// Each street's actions are joined with " | ". The invariant culture keeps 0.25 written
		/// with a dot on any machine.
		/// </summary>
		static string Actions(Hand hand) => string.Join(" | ", hand.StreetDatas.Select(s => string.Join(", ", s.Actions.Select(a => $"{a.Nickname} {a.Type} {a.Amount.ToString(CultureInfo.InvariantCulture)}"))));

		static void AssertPlayers(Hand hand, string positions, params double[] won)
		{
			// This relies on each player printing as "seat: nickname position".
			Assert.Equal(positions, string.Join(", ", hand.Players));
			Assert.Equal(won, hand.Players.Select(x => x.AmountWonInHand));
		}

		[Fact]
		public void PokerStarsHandIsParsedAndProcessed()
		{
			var hand = Parse(PokerStars);

			Assert.Equal((200000001L, Rooms.PokerStars, "Alpha", 6, new DateTime(2020, 1, 2, 10, 11, 12), 0.5, 1.0), (hand.GameNumber, hand.Room, hand.TableName, hand.TableSize, hand.DatePlayed, hand.SBAmount, hand.BBAmount));
			AssertPlayers(hand, "1: Alice BTN, 2: Bob SB, 3: Carl BB, 4: Dave CO", 24.5, -0.5, -3, -21);
			// A raise is recorded by its "to" amount, but a call only by what it adds. Carl calls
			// 2 over his 1 blind, and Dave calls 12 over his 6 bet. The returned uncalled bet is
			// not an action.
			Assert.Equal("Dave Raise 3, Alice Call 3, Bob Fold 0, Carl Call 2 | Carl Check 0, Dave Bet 6, Alice Raise 18, Carl Fold 0, Dave Call 12 | Dave Check 0, Alice Bet 20, Dave Fold 0", Actions(hand));
			Assert.Equal(45.5, hand.FinalPotSize);
			Assert.Equal("2c7dKh5s", hand.Board.BoardStr);
			Assert.Equal("AhKd", hand.HeroPlayerByConfig.PocketCards.AbbreviationAhJs);
			Assert.Equal(Positions.CO, hand.PositionOfFirstRaiser);
			Assert.Equal(3, hand.GetPlayersOnStreet(Streets.Flop).Count);
			// A street nobody reached gives null here, not an empty list.
			Assert.Null(hand.GetPlayersOnStreet(Streets.River));
			var dave = hand.GetPlayer(4);
			Assert.Equal((PreflopActionRows.R, PostflopActionRows.BC, PostflopActionRows.XF, PreflopActionFacing.Unopened), (dave.PreflopActionRow, dave.FlopActionRow, dave.TurnActionRow, dave.PreflopActionFacing));
			Assert.True(hand.GetPlayer(1).IsInPositionFlop && hand.GetPlayer(3).IsOutOfPositionFlop);
			Assert.DoesNotContain(hand.Players, x => x.WentToSd);
		}

		[Fact]
		public void WpnHandIsParsedAndProcessed()
		{
			var hand = Parse(@"Game started at: 2020/01/02 10:11:12
Game ID: 300000001 1/2 PMS_Club 7 (Hold'em) 6-max
Seat 3 is the button
Seat 1: Ann (200).
Seat 2: Ben (150).
Seat 3: Cid (200).
Player Ann has small blind (1)
Player Ben has big blind (2)
Player Ann received card: [Qs]
Player Ann received card: [Qd]
Player Ben received a card.
Player Ben received a card.
Player Cid received a card.
Player Cid received a card.
Player Cid raises (6)
Player Ann raises (17)
Player Ben folds
Player Cid calls (12)
*** FLOP ***: [Jh 8c 3s]
Player Ann bets (20)
Player Cid calls (20)
*** TURN ***: [Jh 8c 3s] [2d]
Player Ann checks
Player Cid checks
*** RIVER ***: [Jh 8c 3s 2d] [9h]
Player Ann bets (40)
Player Cid calls (40)
------ Summary ------
Pot: 158. Rake 0
Board: [Jh 8c 3s 2d 9h]
*Player Ann shows: [Qs Qd]. Bets: 0. Collects: 158. Wins: 0
Player Ben doesn't show cards. Bets: 0. Collects: 0. Wins: 0
Player Cid shows: [Ah Jc]. Bets: 0. Collects: 0. Wins: 0
Game ended at: 2020/01/02 10:11:12");

			// The "PMS_" prefix on the game line maps to Rooms.PokerMaster and is not part of the
			// table name.
			Assert.Equal((300000001L, Rooms.PokerMaster, "Club 7", 6, 1.0, 2.0), (hand.GameNumber, hand.Room, hand.TableName, hand.TableSize, hand.SBAmount, hand.BBAmount));
			// Ann put in 18 + 20 + 40 = 78 and collected 158, so she is up 80. Ben lost his 2
			// blind.
			AssertPlayers(hand, "1: Ann SB, 2: Ben BB, 3: Cid BTN", 80, -2, -78);
			// Here "raises (17)" is added to Ann's posted 1 blind and becomes Raise 18. "calls
			// (12)" stays 12, which is what Cid adds to his 6.
			Assert.Equal("Cid Raise 6, Ann Raise 18, Ben Fold 0, Cid Call 12 | Ann Bet 20, Cid Call 20 | Ann Check 0, Cid Check 0 | Ann Bet 40, Cid Call 40", Actions(hand));
			Assert.Equal(158, hand.FinalPotSize);
			Assert.Equal("Jh8c3s2d9h", hand.Board.BoardStr);
			Assert.Equal(("QsQd", "AhJc"), (hand.HeroPlayerByConfig.PocketCards.AbbreviationAhJs, hand.GetPlayer(3).PocketCards.AbbreviationAhJs));
			Assert.Equal(new[] { true, false, true }, hand.Players.Select(x => x.WentToSd));
			// Ben acts after Cid's raise and Ann's reraise, so he faces a three-bet.
			Assert.Equal(PreflopActionFacing.ThreeBet, hand.GetPlayer(2).PreflopActionFacing);
		}

		[Fact]
		public void PacificHandAddsTheUnseatedBigBlind()
		{
			var hand = Parse(@"#Game No : 400000001
***** 888poker Hold'em History for Game 400000001 *****
$0.05/$0.10 Blinds No Limit Holdem - *** 02 01 2020 10:11:12
Table Athens 6 Max (Real Money)
Seat 1 is the button
Total number of players : 3
Seat 1: Joe ( $10.00 )
Seat 2: Kim ( $10.00 )
Kim posts small blind [$0.05]
Lou posts big blind [$0.10]
** Dealing down cards **
Dealt to Joe [ Ah, As ]
Joe raises [$0.30]
Kim calls [$0.25]
Lou calls [$0.20]
** Dealing flop ** [ 2c, 3d, 4h ]
Kim checks
Lou checks
Joe bets [$0.60]
Kim folds
Lou folds
** Summary **
Joe collected [ $0.90 ]");

			// The date "02 01 2020" is read day first, giving 2 January.
			Assert.Equal((400000001L, Rooms.Pacific, "Athens", 6, new DateTime(2020, 1, 2, 10, 11, 12), 0.05, 0.1), (hand.GameNumber, hand.Room, hand.TableName, hand.TableSize, hand.DatePlayed, hand.SBAmount, hand.BBAmount));
			// Lou posts the big blind without a seat line and is still added as seat 3. Joe put in
			// 0.3 and collected 0.9, so he is up 0.6. Kim (0.05 + 0.25) and Lou (0.1 + 0.2) each
			// lost 0.3.
			AssertPlayers(hand, "1: Joe BTN, 2: Kim SB, 3: Lou BB", 0.6, -0.3, -0.3);
			Assert.Equal(10, hand.GetPlayer(3).InitialStacksize);
			Assert.Equal("Joe Raise 0.3, Kim Call 0.25, Lou Call 0.2 | Kim Check 0, Lou Check 0, Joe Bet 0.6, Kim Fold 0, Lou Fold 0", Actions(hand));
			Assert.Equal(0.9, hand.FinalPotSize);
			Assert.Equal("AhAs", hand.HeroPlayerByConfig.PocketCards.AbbreviationAhJs);
		}

		[Fact]
		public void UnreadableHandIsNullOrThrows()
		{
			Assert.Null(Hand.FromHandHistory("Hello\nworld", null, null, null, false));
			Assert.Throws<HandProcessingException>(() => Parse("Hello\nworld"));
			// A hand number of "#" alone surfaces as a FormatException wrapped in
			// HandProcessingException.
			Assert.IsType<FormatException>(Assert.Throws<HandProcessingException>(() => Parse(PokerStars.Replace("#200000001", "#"))).InnerException);
			// Removing seats 2 to 4 leaves a single seated player, and processing such a hand
			// throws.
			Assert.Throws<HandProcessingException>(() => Parse(string.Join("\n", PokerStars.Split('\n').Where(x => !x.StartsWith("Seat 2:") && !x.StartsWith("Seat 3:") && !x.StartsWith("Seat 4:")))));
		}

		[Fact]
		public void BetSizingHelperSizesAnActionItsAnswerAndItsOpportunity()
		{
			var flop = Parse(PokerStars).StreetDatas[1].Actions;
			BetSizingOption Option(ActionTypes type, double left, double right) => new BetSizingOption { ActionType = type, HandStage = HandStage.Postflop, ToPot = true, AmountRange = new ZenreVex.Range(left, right) };

			// Dave's flop bet is 6 into a 9.5 pot, about 0.63, so it falls in 0.5–0.75 but not in
			// 0.75–1. It is not all-in either.
			Assert.True(BetSizingHelper.ActionHitCase(flop[1], Option(ActionTypes.Bet, 0.5, 0.75), null));
			Assert.False(BetSizingHelper.ActionHitCase(flop[1], Option(ActionTypes.Bet, 0.75, 1), null));
			Assert.False(BetSizingHelper.ActionHitCase(flop[1], new BetSizingOption { ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true, IsAllin = true }, null));
			// The call is matched on the raise it answers: Alice's 18 into 15.5 is about 1.16.
			// Dave's own 12 would not fall in 1–1.5.
			Assert.True(BetSizingHelper.ActionHitCase(flop[4], Option(ActionTypes.Call, 1, 1.5), null));
			Assert.False(BetSizingHelper.ActionHitCase(flop[4], Option(ActionTypes.Call, 0.5, 0.75), null));
			// Carl's check is not a bet case, but the next line counts it as a bet opportunity.
			Assert.False(BetSizingHelper.ActionHitCase(flop[0], Option(ActionTypes.Bet, 0.5, 0.75), null));
			Assert.True(BetSizingHelper.ActionHitOpp(flop[0], Option(ActionTypes.Bet, 0.5, 0.75), null, flop[0].Player.Hand));
		}
	}
}
