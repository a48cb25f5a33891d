using System.Linq;
using ZenreVex;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.PopupHudEditor;
using Xunit;

namespace CalsaLia.Tests.Model
{
	public class DisplayOptionsTests
	{
		[Fact]
		public void ReplaceOptionsTakesTheIncomingFlagsAndClearsTheirOppositesHere()
		{
			// Incoming flags are set, and their opposites (not-straddle, fish) are cleared on the
			// current options.
			var current = new DisplayOptions { HandHasNotStraddle = true, IsFish = true };
			var incoming = new DisplayOptions { HandHasStraddle = true, IsReg = true };

			current.ReplaceOptions(incoming);

			Assert.True(current.HandHasStraddle);
			Assert.False(current.HandHasNotStraddle);
			Assert.True(current.IsReg);
			Assert.False(current.IsFish);
		}

		[Fact]
		public void OnlyHandsWhereTheHeroStraddledMatchTheHeroPostedStraddleOption()
		{
			var hand = Hand.FromHandHistory(TestHands.PokerStars(300000001, "Straddle"), null, null, null, true);
			var alice = hand.Players.First(x => x.Nickname == "Alice");
			// Set after parsing, so only this player is the straddling hero.
			alice.PostedStraddle = true;
			alice.IsHero = true;

			Assert.True(DisplayOptionsHelper.HitsInitialOptions(hand, alice, alice, new DisplayOptions { HeroPostedStraddle = true }, 100, false, null, 0));
		}

		[Fact]
		public void AStackRangeInMLoadedOverOneInBigBlindsIsSavedInM()
		{
			// The view model starts with a BB range, then loads an M range. On save the M range
			// wins and the BB range is reset to zero-to-infinity.
			var viewModel = new DisplayOptionsViewModel(new DisplayOptions { InitialStacksizeInBBRange = new Range(10, 20) });
			viewModel.SetModel(new DisplayOptions { InitialStacksizeInMRange = new Range(5, 8) });

			var saved = viewModel.GetModel(new DisplayOptions());

			Assert.Equal((5d, 8d), (saved.InitialStacksizeInMRange.Left, saved.InitialStacksizeInMRange.Right));
			Assert.True(saved.InitialStacksizeInBBRange.IsZeroToInf);
		}
	}
}
