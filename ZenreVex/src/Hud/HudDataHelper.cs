using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Builds a table's HudData from a hand, at its start or after an action in it, with the HUD
	/// profile of the hand's game type unless one is given.
	/// </summary>
	public static class HudDataHelper
	{
		public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced session,
			List<string> playersInTableStatsMode = null, HudProfile HudProfile = null, ReplayerViewModel replayerViewModel = null)
		{
			return GetHudData(hand, handSource, playerOnPrefferedSeat, session, playersInTableStatsMode, HudProfile, replayerViewModel, true);
		}

		public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced session,
			List<string> playersInTableStatsMode = null, HudProfile HudProfile = null, ReplayerViewModel replayerViewModel = null)
		{
			return GetHudData(hand, handSource, playerOnPrefferedSeat, session, playersInTableStatsMode, HudProfile, replayerViewModel, false);
		}

		/// <summary>
		/// Null when the hand has no player on the preferred seat (no hero) or no HUD profile.
		/// </summary>
		private static HudData GetHudData(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced session,
			List<string> playersInTableStatsMode, HudProfile hudProfile, ReplayerViewModel replayerViewModel, bool isInitialHandState)
		{
			if (playerOnPrefferedSeat == null)
			{
				session.LogWarning("No HUD for hand #{0}: no player on the preferred seat", hand.GameNumber);
				return null;
			}

			hudProfile = hudProfile ?? hand.GameTypeOption?.HudProfileId.GetEntity<HudProfile>();
			if (hudProfile == null)
			{
				session.LogWarning("No HUD for hand #{0}: no HUD profile for its game type", hand.GameNumber);
				return null;
			}

			var proxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(hudProfile.Id);
			return new HudData
			{
				Hand = hand,
				HandSource = handSource,
				GameTypeOption = hand.GameTypeOption,
				HudProfile = hudProfile,
				HudPopupProxy = proxy,
				PlayerOnPrefferedSeat = playerOnPrefferedSeat,
				PlayerDynamicDisplayDatas = hand.Players.Select(x => new PlayerDynamicDisplayData(x, proxy.DisplayFiltersProxies)).ToList(),
				PlayersInTableStatsMode = playersInTableStatsMode ?? new List<string>(),
				ReplayerViewModel = replayerViewModel,
				IsInitialHandState = isInitialHandState
			};
		}
	}
}
