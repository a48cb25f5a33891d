using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The hands received one after another at a table: the current game and whether the hero
	/// has folded in it.
	/// </summary>
	public class TableDynamicHandsFlow
	{
		private Hand _lastHand;

		public long CurrentGameNumber { get; private set; }

		public bool IsHerosFoldHappened { get; private set; }

		public void OnDynamicHandReceived(Hand hand)
		{
			if (hand.GameNumber != CurrentGameNumber)
			{
				CurrentGameNumber = hand.GameNumber;
				IsHerosFoldHappened = false;
			}

			IsHerosFoldHappened |= hand.HeroPlayer?.IsFolded == true;
			_lastHand = hand;
		}

		public Hand GetLastHand() => _lastHand;
	}
}
