using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
	/// <summary>
	/// What a table's HUD is built from: the hand in its current state, where it came from, the
	/// profile shown, the player on the preferred seat and each player's state in the hand.
	/// </summary>
	public class HudData
	{
		public Hand Hand;
		public HandSources HandSource;
		public GameTypeOption GameTypeOption;
		public HudProfile HudProfile;
		public HudPopupProxy HudPopupProxy;
		public PlayerInHand PlayerOnPrefferedSeat;
		public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
		public List<string> PlayersInTableStatsMode;
		public ShowdownHudInfo ShowdownHudInfo;
		public ReplayerViewModel ReplayerViewModel;
		public TableHudManager TableHudManager;
		public bool IsInitialHandState;
		public bool IsEditorsPreview;

		public IntPtr TableHwnd => Hand.TableHwnd;
		public GameType GameType => GameTypeOption?.GameType;
		public DynamicMessagesSequence DynamicMessage => Hand.DynamicMessage;

		public bool IsInTableStatsMode(string nickname)
		{
			return PlayersInTableStatsMode?.Contains(nickname) == true;
		}

		public void LogPlayerDynamicDisplayDatas(SessionAdvanced session)
		{
			if (session.IsOn() && PlayerDynamicDisplayDatas != null)
				session.LogObject($"PlayerDynamicDisplayDatas of hand #{Hand.GameNumber}", PlayerDynamicDisplayDatas.AggregateToStr(x => x.ToString(), "\n"));
		}
	}
}
