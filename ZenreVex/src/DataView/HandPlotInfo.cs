using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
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
		public int HandId;

		public int PlayersCount => Players.Count;

		public PlayerHandPlotInfo GetPlayer(string nickname)
		{
			return Players.FirstOrDefault(x => x.Nickname == nickname);
		}

		/// <summary>
		/// The plot of a parsed hand: players with their base stats (from the registered repository),
		/// each street's players, pot before its actions, board and actions (two or more folds in a row
		/// as one entry), and the result of the players who went to showdown, won or are the hero.
		/// </summary>
		public static HandPlotInfo FromHand(Hand hand)
		{
			var baseStats = global::Common.Workflow.Get<PlayersBaseStatsRepository>();
			var currency = hand.IsTourney ? "" : hand.Currency.ToAbbreviation();
			var info = new HandPlotInfo
			{
				GameTypeString = $"{(hand.IsLimit ? "Limit" : hand.IsPotLimit ? "Pot Limit" : "No Limit")} {(hand.IsOmaha ? "Omaha" : "Hold'em")} {currency}{hand.SBAmount.ToInvariantString()}/{currency}{hand.BBAmount.ToInvariantString()}",
				GameType = new HandPlotGameType { TableSize = hand.TableSize, BBAmount = hand.BBAmount, IsZoom = hand.IsZoom },
				DatePlayed = hand.DatePlayed,
				Room = hand.Room,
				Currency = hand.Currency,
				HandHistory = hand.HHString,
				HandId = hand.IdInDatabase
			};
			foreach (var player in hand.Players.Where(x => !x.IsSittingOut))
			{
				var stats = baseStats?.Get(player.Nickname, hand.Room);
				info.Players.Add(new PlayerHandPlotInfo
				{
					Nickname = player.Nickname,
					Position = player.Position,
					IsHero = player.IsHero,
					Stacksize = player.InitialStacksize,
					StacksizeInBb = player.InitialStacksizeInBB,
					Vpip = stats?.Vpip ?? 0,
					Pfr = stats == null || stats.VpipOpps == 0 ? 0 : stats.PfrCases * 100.0 / stats.VpipOpps
				});
			}
			foreach (var street in hand.StreetDatas.Where(x => x.Actions.Count > 0).OrderBy(x => x.Street))
			{
				var pot = street.Actions[0].EffPotBeforeAction;
				var streetInfo = new StreetHandPlotInfo
				{
					Street = street.Street,
					PlayersCount = street.Players?.Count ?? 0,
					Pot = pot,
					PotInBb = pot / hand.BBAmount,
					Board = street.Street == Streets.Preflop || hand.Board == null || hand.Board.IsEmptyOnStreet(street.Street) ? new List<Card>() : hand.Board.GetStreetCards(street.Street)
				};
				for (var i = 0; i < street.Actions.Count; i++)
				{
					var folds = street.Actions.Skip(i).TakeWhile(x => x.Type == ActionTypes.Fold).Count();
					if (folds > 1)
					{
						streetInfo.Actions.Add(new MultipleFoldsActionHandPlotInfo { FoldsCount = folds });
						i += folds - 1;
						continue;
					}
					var action = street.Actions[i];
					streetInfo.Actions.Add(new SingleActionHandPlotInfo { Nickname = action.Nickname, Type = action.Type, Amount = action.Amount, IsAllin = action.IsAllin });
				}
				info.StreetInfos.Add(streetInfo);
			}
			info.Showdown.HasShowdown = hand.HasShowDown;
			foreach (var player in hand.Players.Where(x => x.WentToSd || x.Collected > 0 || x.IsHero))
			{
				info.Showdown.PlayerResults.Add(new PlayerResultHandPlotInfo
				{
					Nickname = player.Nickname,
					PocketCards = player.PocketCards?.ListCards,
					AmountWon = player.AmountWonInHand
				});
			}
			return info;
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
