using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// A hand in which a player hits the tested filter.
	/// </summary>
	public class HandHitedTest
	{
		public HandHitedTest(Hand hand, string hitedPlayer)
		{
			Hand = hand;
			HitedPlayer = hitedPlayer;
		}

		public Hand Hand { get; }

		public string HitedPlayer { get; }
	}
}
