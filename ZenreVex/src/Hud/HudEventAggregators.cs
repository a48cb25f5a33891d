using Microsoft.Practices.Prism.Events;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// A HUD's event of a player's in-hand display data that changed.
	/// </summary>
	public class DisplayDataChangedEventAggregator : CompositePresentationEvent<PlayerDynamicDisplayData>
	{
	}

	/// <summary>
	/// A HUD's event of a seated player's stack: the chips he has behind at this point of the
	/// hand, published on every update.
	/// </summary>
	public class PlayerStacksizeDataChangedEventAggregator : CompositePresentationEvent<(NicknameRoom Player, double Stacksize)>
	{
		public void OnStacksizeDataChanged(PlayerInHand player, Rooms room)
		{
			Publish((player.Nickname.ToNicknameRoom(room), player.InitialStacksize - player.Invested));
		}
	}
}
