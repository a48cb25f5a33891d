using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;

namespace CalsaLia.Tests.Live
{
	public class LiveActionsTests
	{
		/// <summary>
		/// Blinds are 1/2. Bb's stack of 50 is what makes a later 44-chip flop bet all-in (50 - 6 =
		/// 44).
		/// </summary>
		static LiveHandActions Hand(params ILiveAction[] actions) => new LiveHandActions {
			StartHandLive = new StartHandLive {
				TableSize = 6, SBAmount = 1, BBAmount = 2,
				Seats = new List<PlayerSeatInfoLive> {
					new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "Btn", Stacksize = 100, IsDealer = true },
					new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "Sb", Stacksize = 100, PostedSmallBlind = true },
					new PlayerSeatInfoLive { SeatNmb = 3, Nickname = "Bb", Stacksize = 50, PostedBigBlind = true },
				}
			},
			Actions = actions.ToList()
		};

		static ActionLive Act(int seat, ActionType type, double? amount = null) => new ActionLive { SeatNmb = seat, Type = type, Amount = amount };

		[Fact]
		public void PostProcessorNormalisesPokerMasterActions()
		{
			// Amounts here are street totals. The processor turns a call into what it costs: Sb
			// had 1 posted, so 6 - 1 = 5.
			var sbCall = Act(2, ActionType.Call, 6);
			var btnRaise = Act(1, ActionType.Raise, 6);
			// A check with amount 0 ends up with no amount.
			var bbCheck = Act(3, ActionType.Check, 0);
			// A flop raise with no earlier bet becomes a Bet. 44 is all of Bb's remaining stack,
			// so IsAllin is set.
			var flopRaise = Act(3, ActionType.Raise, 44);
			// Sb still has 100 - 6 - 44 = 50 behind, so this call is not all-in.
			var sbFlopCall = Act(2, ActionType.Call, 44);
			var summary = new SummaryLive { SummaryPlayerInfos = {
				new SummaryPlayerInfoLive { SeatNmb = 1 }, new SummaryPlayerInfoLive { SeatNmb = 2, PotWon = 100, ShownCards = "AhKd" }, new SummaryPlayerInfoLive { SeatNmb = 3 } } };
			var hand = Hand(btnRaise, sbCall, Act(3, ActionType.Call, 6), new DealLive(1) { Street = Street.Flop, Board = "2c3d4h" }, bbCheck, flopRaise, sbFlopCall, Act(1, ActionType.Fold), summary);

			new PMLiveActionsPostProcessor().Process(hand);

			Assert.Equal(6, btnRaise.Amount);
			Assert.Equal(6, btnRaise.RaiseAmountDifference);
			Assert.Equal(5, sbCall.Amount);
			Assert.Null(bbCheck.Amount);
			Assert.Equal(ActionType.Bet, flopRaise.Type);
			Assert.True(flopRaise.IsAllin);
			Assert.False(sbFlopCall.IsAllin);
			Assert.Equal(44, sbFlopCall.Amount);
			// The flop bet was called, so nothing is returned.
			Assert.Null(summary.GetPlayerInfo(2).ReturnedBet);
			// Cards shown in the summary are copied onto the seat's pocket cards.
			Assert.Equal("AhKd", hand.StartHandLive.GetPlayer(2).PocketCards);
		}

		[Fact]
		public void PostProcessorReturnsAnUncalledBet()
		{
			var summary = new SummaryLive { SummaryPlayerInfos = { new SummaryPlayerInfoLive { SeatNmb = 1, PotWon = 35 }, new SummaryPlayerInfoLive { SeatNmb = 2 }, new SummaryPlayerInfoLive { SeatNmb = 3 } } };
			var hand = Hand(Act(1, ActionType.Raise, 30), Act(2, ActionType.Fold), Act(3, ActionType.Fold), summary);

			new PMLiveActionsPostProcessor().Process(hand);

			// The raise to 30 was matched only by Bb's posted 2, so 30 - 2 = 28 comes back. The
			// pot won drops to 35 - 28 = 7.
			Assert.Equal(28, summary.GetPlayerInfo(1).ReturnedBet);
			Assert.Equal(7, summary.GetPlayerInfo(1).PotWon);
		}

		[Fact]
		public void PostProcessorCountsThePostedStraddleInTheStraddlersStack()
		{
			var hand = Hand();
			// The stack of 30 includes the posted straddle of 4. A raise to 30 is therefore
			// all-in, and the raise difference is 30 - 4 = 26.
			hand.StartHandLive.Straddle = 4;
			hand.StartHandLive.Seats.Add(new PlayerSeatInfoLive { SeatNmb = 4, Nickname = "Str", Stacksize = 30, PostedStraddle = true });
			var shove = Act(4, ActionType.Raise, 30);
			hand.Actions.Add(shove);

			new PMLiveActionsPostProcessor().Process(hand);

			Assert.True(shove.IsAllin);
			Assert.Equal(26, shove.RaiseAmountDifference);
		}

		[Fact]
		public void PostProcessorRejectsAHandWithoutStartAndAnActionWithoutAmount()
		{
			// The first hand has no StartHandLive. The second has a raise without an amount.
			Assert.Throws<InvalidOperationException>(() => new PMLiveActionsPostProcessor().Process(new LiveHandActions()));
			Assert.Throws<InvalidOperationException>(() => new PMLiveActionsPostProcessor().Process(Hand(Act(1, ActionType.Raise))));
		}

		[Fact]
		public void ActionVerifyAndCloneKeepARaiseValid()
		{
			// A raise needs RaiseAmountDifference, a call needs a nonzero amount, and seat 0 is
			// rejected. A check needs neither amount nor difference.
			var raise = new ActionLive { SeatNmb = 2, Type = ActionType.Raise, IsAllin = false, Amount = 10, RaiseAmountDifference = 8 };
			raise.Verify();
			((IVerifiableLiveAction)raise.Clone()).Verify();

			Assert.Throws<InvalidOperationException>(() => new ActionLive { SeatNmb = 2, Type = ActionType.Raise, IsAllin = false, Amount = 10 }.Verify());
			Assert.Throws<InvalidOperationException>(() => new ActionLive { SeatNmb = 2, Type = ActionType.Call, IsAllin = false, Amount = 0 }.Verify());
			Assert.Throws<InvalidOperationException>(() => new ActionLive { SeatNmb = 0, Type = ActionType.Fold, IsAllin = false }.Verify());
			new ActionLive { SeatNmb = 1, Type = ActionType.Check, IsAllin = false }.Verify();
		}

		[Fact]
		public void DealVerifiesBoardLengthPerStreetAndClonesWithItsGame()
		{
			// The turn board has four cards. StreetCards is the last one, and the game number from
			// the constructor survives Clone.
			var turn = new DealLive(17) { Street = Street.Turn, Board = "2c3d4h5s" };
			turn.Verify();
			var clone = (DealLive)turn.Clone();

			Assert.Equal(17, clone.GameNumber);
			Assert.Equal("5s", clone.StreetCards);
			Assert.Throws<InvalidOperationException>(() => new DealLive(1) { Street = Street.River, Board = "2c3d4h5s" }.Verify());
			Assert.Throws<InvalidOperationException>(() => new DealLive(1) { Street = Street.Preflop, Board = "2c3d4h" }.Verify());
		}
	}
}
