using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ClientServerCommon;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;
using Xunit;
using ZenreVex.Live;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Live
{
	[Collection("CurrentDirectory")]
	public class LiveHandConvertersTests
	{
		/// <summary>
		/// Amounts here are increments: Bb calls 4 on top of the posted 2. FinalPot 13 = 6 + 1 + 6.
		/// Btn's flop bet of 8 is uncalled and returned.
		/// </summary>
		static LiveHandActions Hand() => new LiveHandActions {
			StartHandLive = new StartHandLive {
				GameNumber = 7, TableName = "T", RoomAbbreviation = "PMS", TableSize = 3, SBAmount = 1, BBAmount = 2,
				Seats = new List<PlayerSeatInfoLive> {
					new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "Btn", Stacksize = 100, IsDealer = true, IsHero = true, PocketCards = "AsKd" },
					new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "Sb", Stacksize = 100, PostedSmallBlind = true },
					new PlayerSeatInfoLive { SeatNmb = 3, Nickname = "Bb", Stacksize = 100, PostedBigBlind = true },
				}
			},
			Actions = new List<ILiveAction> {
				new ActionLive { SeatNmb = 1, Type = ActionType.Raise, Amount = 6, RaiseAmountDifference = 6, IsAllin = false },
				new ActionLive { SeatNmb = 2, Type = ActionType.Fold, IsAllin = false },
				new ActionLive { SeatNmb = 3, Type = ActionType.Call, Amount = 4, IsAllin = false },
				new DealLive(7) { Street = Street.Flop, Board = "2c3d4h" },
				new ActionLive { SeatNmb = 3, Type = ActionType.Check, IsAllin = false },
				new ActionLive { SeatNmb = 1, Type = ActionType.Bet, Amount = 8, IsAllin = false },
				new ActionLive { SeatNmb = 3, Type = ActionType.Fold, IsAllin = false },
				new SummaryLive { Date = new DateTime(2020, 1, 2, 10, 11, 12), FinalPot = 13, SummaryPlayerInfos = { new SummaryPlayerInfoLive { SeatNmb = 1, PotWon = 13, ReturnedBet = 8 } } }
			}
		};

		[Fact]
		public void LiveActionsBecomeAProcessedHand()
		{
			var hand = new LiveActionsToHandConverter().Convert(Hand());

			// Only streets that were reached appear. The hand ends on the flop.
			Assert.Equal(new[] { Streets.Preflop, Streets.Flop }, hand.StreetDatas.Select(x => x.Street));
			Assert.Equal("2c3d4h", string.Concat(hand.StreetDatas[1].StreetBoardCards.Select(x => x.Abbreviation)));
			Assert.Equal(new[] { "Btn", "Sb", "Bb" }, hand.StreetDatas[0].Actions.Select(x => x.Nickname));
			Assert.Equal(ActionTypes.Raise, hand.StreetDatas[0].Actions[0].Type);
			Assert.Equal(13, hand.FinalPotSize);
			Assert.True(hand.GetPlayer(3).IsFolded);
			// The room comes from the "PMS" abbreviation.
			Assert.Equal((Rooms.PokerMaster, "2c3d4h", true), (hand.Room, hand.Board.BoardStr, hand.GetPlayer(1).IsWinner));
		}

		[Fact]
		public void HandIsCutAtAnActionAndProcessedAnew()
		{
			var hand = new LiveActionsToHandConverter().Convert(Hand());

			// Cutting after action index 1 keeps the raise and the fold. Bb's later fold is absent
			// from the copy, while the original hand keeps it.
			var partial = HandHelper.GetPartialHandProcessed(hand, 1, Streets.Preflop);

			Assert.Single(partial.StreetDatas);
			Assert.Equal(2, partial.StreetDatas[0].Actions.Count);
			Assert.Null(partial.Board);
			Assert.True(partial.GetPlayer(2).IsFolded);
			Assert.False(partial.GetPlayer(3).IsFolded);
			Assert.True(hand.GetPlayer(3).IsFolded);
			Assert.True(HandHelper.GetHandInInitialStateProcessed(hand).IsInInitialState);
		}

		[Fact]
		public void LiveActionsBecomeWpnText()
		{
			// The prefix is prepended to the table name ("PMS_T"). Lines are split on \n and \r is
			// trimmed, so either line ending passes.
			var lines = new WPNLiveHhConverter("PMS_").Convert(Hand()).ToString().Split('\n').Select(x => x.TrimEnd('\r')).ToList();

			Assert.Contains("Game ID: 7 1/2 PMS_T (Hold'em) 3-max", lines);
			// Hero's cards are dealt in separate lines, one card per line.
			Assert.Contains("Player Btn received card: [Kd]", lines);
			Assert.Contains("Player Btn raises (6)", lines);
			Assert.Contains("*** FLOP ***: [2c 3d 4h]", lines);
			Assert.Contains("Uncalled bet (8) returned to Btn", lines);
			Assert.Contains("*Player Btn shows: [As Kd]. Bets: 0. Collects: 13. Wins: 0", lines);
			Assert.Equal("Game ended at: 2020/01/02 10:11:12", lines.Last(x => x.Length > 0));
		}

		[Fact]
		public void WpnAmountsUseADotWhateverTheCulture()
		{
			var hand = Hand();
			hand.StartHandLive.Ante = 0.5;
			((SummaryLive)hand.Actions.Last()).SummaryPlayerInfos[0].PotWon = 13.5;

			// Under a culture with a comma separator, amounts must still be written with a dot.
			var lines = WithCommaCulture(() => new WPNLiveHhConverter("PMS_").Convert(hand).ToString()).Split('\n').Select(x => x.TrimEnd('\r')).ToList();

			Assert.Contains("Player Sb ante (0.5)", lines);
			Assert.Contains("*Player Btn shows: [As Kd]. Bets: 0. Collects: 13.5. Wins: 0", lines);
		}

		/// <summary>
		/// The culture is restored in finally so later code on the thread keeps its culture.
		/// </summary>
		static T WithCommaCulture<T>(Func<T> convert)
		{
			var culture = CultureInfo.CurrentCulture;
			var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			CultureInfo.CurrentCulture = comma;
			try { return convert(); }
			finally { CultureInfo.CurrentCulture = culture; }
		}

		class Saver : ILiveHandsSaver
		{
			public int Saved;
			public void SaveLiveHh(string hh, DateTime datePlayed, string tableName, string roomName) => Saved++;
		}

		class HhConverter : ILiveActionHhConverter
		{
			public StringBuilder Convert(LiveHandActions liveHandActions) => new StringBuilder("hh");
		}

		[Fact]
		public void PokerMasterHandIsNotSavedWithoutLicence()
		{
			// A null licence answer means no licence, and the hub must not call the saver.
			PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
			var saver = new Saver();

			new PokerMasterLiveActionsHub(null, new HhConverter(), saver, null, null).AutoImportHh(Hand(), new LiveActionsToHandConverter().Convert(Hand()));

			Assert.Equal(0, saver.Saved);
		}

		static HandLiveBuilder Builder()
		{
			// Seats here are numbered from 0. The blinds' initial bets seed each seat's street
			// bet.
			var initial = new InitialHandStateLive { GameNumber = 9, TableName = "T", TableSize = 3, SBAmount = 1, BBAmount = 2, Seats = {
				new InitialSeatStateLive { SeatNmb = 0, Nickname = "Btn", Stacksize = 100, IsDealer = true },
				new InitialSeatStateLive { SeatNmb = 1, Nickname = "Sb", Stacksize = 100, PostedSmallBlind = true, InitialBetAmount = 1 },
				new InitialSeatStateLive { SeatNmb = 2, Nickname = "Bb", Stacksize = 100, PostedBigBlind = true, InitialBetAmount = 2 } } };
			return new HandLiveBuilder {
				HandState = new HandStateLive { InitialState = initial },
				SeatsStates = initial.Seats.Select(x => new SeatStateLive { SeatNmb = x.SeatNmb, BetAmount = x.InitialBetAmount ?? 0 }).ToArray()
			};
		}

		/// <summary>
		/// Each change reports the seat's total bet on the street. The builder derives the action
		/// from the difference.
		/// </summary>
		static void Bet(HandLiveBuilder builder, int seat, double bet) => builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = seat, BetAmount = bet });

		[Fact]
		public void SeatStatesBecomeActionsAndPokerStarsText()
		{
			var builder = Builder();
			// Seat 0 to 6 is a raise. Seat 1 goes from 1 to 6, a call of 5. Seat 2 goes from 2 to
			// 6, a call of 4.
			Bet(builder, 0, 6);
			Bet(builder, 1, 6);
			Bet(builder, 2, 6);
			builder.OnStreetChanged("2c3d4h", true);
			// After the flop a bet of 0 is read as a check.
			Bet(builder, 1, 0);
			Bet(builder, 2, 10);
			builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = 0, LastAction = new ActionDataLive { ActionType = ActionTypes.Fold } });
			Bet(builder, 1, 10);
			// Going from the three-card flop straight to five cards without a turn throws.
			Assert.Throws<InvalidOperationException>(() => builder.OnStreetChanged("2c3d4h5s9s"));
			builder.OnStreetChanged("2c3d4h5s", true);
			builder.OnStreetChanged("2c3d4h5s9s", true);
			Bet(builder, 1, 0);
			Bet(builder, 2, 0);
			builder.HandleShownCards(1, new PocketCards("AhAd"));
			builder.HandleShownCards(2, new PocketCards("KhKd"));

			// Pot: 6 × 3 + 10 × 2 = 38, with no rake.
			var actions = builder.HandState.StreetActions.SelectMany(x => x.Actions).Select(x => (x.SeatNmb, x.ActionType, x.Amount));
			Assert.Equal(new[] { (0, ActionTypes.Raise, 6.0), (1, ActionTypes.Call, 5.0), (2, ActionTypes.Call, 4.0), (1, ActionTypes.Check, 0.0),
				(2, ActionTypes.Bet, 10.0), (0, ActionTypes.Fold, 0.0), (1, ActionTypes.Call, 10.0), (1, ActionTypes.Check, 0.0), (2, ActionTypes.Check, 0.0) }, actions);
			var text = new PokerStarsLiveHhConverter().Convert(builder.HandState);
			// PokerStars text shows the raise increment over the big blind: 6 - 2 = 4.
			Assert.Contains("\nBtn: raises $4 to $6", text);
			Assert.Contains("\nSb collected $38 from pot", text);
			Assert.Contains("\nTotal pot $38 | Rake $0", text);
			// The text numbers seats from 1, so seat 1 prints as "Seat 2".
			Assert.Contains("\nSeat 2: Sb showed [Ah Ad] and won ($38)", text);
			Assert.Contains("\nSeat 3: Bb mucked [Kh Kd]", text);
		}
	}
}
