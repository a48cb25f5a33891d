using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Poker
{
	public class BoardTests
	{
		[Fact]
		public void BoardToMaskConverterGivesTheTextureOfEachStreet()
		{
			var board = new Board("9h8h6cTd2h");

			// Flop 9h8h6c: two hearts, 9-8 connected, 8-6 one gap. The 6 falls in ThirdCard72. The
			// turn T is an overcard, and the river 2h is the third heart.
			Assert.Equal(FlopBoard.HighCard9 | FlopBoard.SecondCard8 | FlopBoard.ThirdCard72 | FlopBoard.ExactlyTwoCardsOfOneSuit | FlopBoard.CardsAreInARow1Gap | FlopBoard.AnyTwoCardsAreConnected | FlopBoard.TwoCardsAreGapped, BoardToMaskConverter.GetFlopMask(board));
			Assert.Equal(TurnBoard.HighCardT | TurnBoard.SecondCard9 | TurnBoard.TurnCardT | TurnBoard.TurnIsAnOverCard | TurnBoard.AtLeast2CardsWith1Gap | TurnBoard.AllFourCardsInRowWithGap, BoardToMaskConverter.GetTurnMask(board));
			Assert.Equal(RiverBoard.HighCardT | RiverBoard.SecondCard9 | RiverBoard.RiverCard72 | RiverBoard.ThirdCardToFlush | RiverBoard.FourCardInRowWith1Gap, BoardToMaskConverter.GetRiverMask(board));
			Assert.Equal(FlopBoard.HighCardK | FlopBoard.SecondCard72 | FlopBoard.ThirdCard72 | FlopBoard.BoardPairedBelowThirdCard | FlopBoard.AllThreeCardsOfDifferrentSuit, BoardToMaskConverter.GetFlopMask(new Board("Kh7c7d")));
			// A flop-only board gives an empty turn mask, not an exception.
			Assert.Equal(default(TurnBoard), BoardToMaskConverter.GetTurnMask(new Board("Kh7c7d")));
		}

		[Fact]
		public void HandStrengthAnalyzerMatchesAHandOnABoard()
		{
			var board = new Board("Kh9c4d");
			HandHsMask Mask(string cards) => new HandHsMask { FlopBoardMask = BoardToMaskConverter.GetFlopMask(board), FlopHandValueMask = HandValueEvaluator.GetHandValueMask(new PocketCards(cards).ListCards, board, Streets.Flop) };
			// The card means top pair or overpair, but not on a paired board.
			var card = new HandStrengthCard { Items = {
				new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair | HandValues.OverPair },
				new HandStrengthCardOperator { Operator = HandStrengthOperators.AndNot },
				new HandStrengthCardCell { FlopBoardMask = FlopBoard.BoardPairedAboveThirdCard | FlopBoard.BoardPairedBelowThirdCard } } };
			var proxy = new HandStrengthProxy(card);

			Assert.True(HandStrengthAnalyzer.HitCase(proxy, Mask("AsKd")));
			Assert.False(HandStrengthAnalyzer.HitCase(proxy, Mask("QsJs")));
			var topPair = HandStrengthAnalyzer.Compare(proxy, Mask("AsKd"));
			var nothing = HandStrengthAnalyzer.Compare(proxy, Mask("QsJs"));
			// Opp is true for both hands because the unpaired board matches the card's board side.
			// Case follows the hand value.
			Assert.Equal((true, true, false, true), (topPair.Case, topPair.Opp, nothing.Case, nothing.Opp));
			Assert.False(HandStrengthAnalyzer.HitCase(new HandStrengthProxy(new HandStrengthCard { Items = { card.Items[0] } }), Mask("QsJs")));
			// A proxy without a card matches every hand.
			Assert.True(HandStrengthAnalyzer.HitCase(new HandStrengthProxy(null), Mask("QsJs")));
		}

		[Fact]
		public void AGutshotBlockedByTheAceHasTheSameOutAsTheOtherGutshot()
		{
			var mask = HandValueEvaluator.GetHandValueMask(new PocketCards("QcJd").ListCards, new Board("AhKs9c"), Streets.Flop);

			// Only a ten completes a straight, AKQJT or KQJT9, so the hand counts as a gutshot and
			// not as StraightDraw.
			Assert.True(mask.HasFlag(HandValues.Gutshot));
			Assert.False(mask.HasFlag(HandValues.StraightDraw));
		}

		[Fact]
		public void HandIsAddedToANewPreflopRangeOnce()
		{
			var range = new ZenreVex.Poker.Entities.PreflopRangeHoldem();

			// AddHandNumber returns true only when the number was not already there, so a repeat
			// leaves one entry.
			Assert.True(range.AddHandNumber(5));
			Assert.False(range.AddHandNumber(5));
			Assert.Equal(new byte[] { 5 }, range.PreflopHandNumbers);
		}
	}
}
