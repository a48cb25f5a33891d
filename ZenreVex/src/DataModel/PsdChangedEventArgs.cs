using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// A player's statistics changed by a hand: the hand and his tests against the filters.
	/// </summary>
	public class PsdChangedEventArgs
	{
		public Hand Hand;
		public NicknameRoom Player;
		public PlayerCheckData PlayerCheckData;
	}
}
