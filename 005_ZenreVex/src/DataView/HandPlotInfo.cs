using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A hand as the hand plot shows it: game, players, streets with their actions, the result and
	/// the hand-history text.
	/// </summary>
	public class HandPlotInfo
	{
		public string GameTypeString;
		public HandPlotGameType GameType;
		public DateTime DatePlayed;
		public Rooms Room;
		public Currencies Currency;
		public List<PlayerHandPlotInfo> Players = new List<PlayerHandPlotInfo>();
		public List<StreetHandPlotInfo> StreetInfos = new List<StreetHandPlotInfo>();
		public ShowdownHandPlotInfo Showdown = new ShowdownHandPlotInfo();
		public string HandHistory;

		public int PlayersCount => Players.Count;

		public PlayerHandPlotInfo GetPlayer(string nickname)
		{
			return Players.FirstOrDefault(x => x.Nickname == nickname);
		}

		/// <summary>
		/// Hero's pocket cards when the result shows them; else null.
		/// </summary>
		public List<Card> GetHerosCards()
		{
			var hero = Players.FirstOrDefault(x => x.IsHero);
			return hero == null ? null : Showdown.PlayerResults.FirstOrDefault(x => x.Nickname == hero.Nickname && x.HasKnownCards)?.PocketCards;
		}
	}

	/// <summary>
	/// The game of a plotted hand: table size, big blind and whether the table is a zoom pool.
	/// </summary>
	public class HandPlotGameType
	{
		public int TableSize;
		public double BBAmount;
		public bool IsZoom;
	}

	/// <summary>
	/// A player at the start of a plotted hand.
	/// </summary>
	public class PlayerHandPlotInfo
	{
		public string Nickname;
		public Positions Position;
		public bool IsHero;
		public double Stacksize;
		public double StacksizeInBb;
		public double Vpip;
		public double Pfr;
	}

	/// <summary>
	/// One street of a plotted hand: players in it, the pot, the board and the actions.
	/// </summary>
	public class StreetHandPlotInfo
	{
		public Streets Street;
		public int PlayersCount;
		public double Pot;
		public double PotInBb;
		public List<Card> Board = new List<Card>();
		public List<ActionHandPlotInfo> Actions = new List<ActionHandPlotInfo>();
	}

	/// <summary>
	/// An entry of a street's action line.
	/// </summary>
	public abstract class ActionHandPlotInfo
	{
	}

	/// <summary>
	/// One player's action.
	/// </summary>
	public class SingleActionHandPlotInfo : ActionHandPlotInfo
	{
		public string Nickname;
		public ActionTypes Type;
		public double Amount;
		public bool IsAllin;
	}

	/// <summary>
	/// Consecutive folds shown as one entry.
	/// </summary>
	public class MultipleFoldsActionHandPlotInfo : ActionHandPlotInfo
	{
		public int FoldsCount;
	}

	/// <summary>
	/// The result of a plotted hand: whether it went to showdown and each player's result.
	/// </summary>
	public class ShowdownHandPlotInfo
	{
		public bool HasShowdown;
		public List<PlayerResultHandPlotInfo> PlayerResults = new List<PlayerResultHandPlotInfo>();
	}

	/// <summary>
	/// A player's result: the cards shown, the made hand and the amount won (negative when lost).
	/// </summary>
	public class PlayerResultHandPlotInfo
	{
		public string Nickname;
		public List<Card> PocketCards;
		public PokerHands? HandValue;
		public double AmountWon;

		public bool HasKnownCards => PocketCards?.Count > 0;
		public bool IsWinner => AmountWon > 0;
	}
}
