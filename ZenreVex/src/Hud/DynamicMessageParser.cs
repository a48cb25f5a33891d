/*
 * Turns one delimited text message into a StartHand, Action or Deal data object, splitting fields
 * on FieldSeparator, player rows on RowSeparator and player columns on ColumnSeparator. For
 * caption side software the table handle is read as hex and money values as integer hundredths;
 * otherwise they are decimal strings read with the invariant culture. A StartHand stores its table
 * handle under its game number in a static dictionary. Later Action and Deal messages for that
 * game look the handle up there, so a hand's StartHand must be parsed before its other messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Parser for a dynamic normalized messages
	/// </summary>
	public class DynamicMessageParser
	{
		/// <summary>
		/// Separator between top-level fields of a message; rows (players) use RowSeparator and
		/// columns within a player row use ColumnSeparator.
		/// </summary>
		private const char FieldSeparator = '\x1F';
		private const char RowSeparator = '\x1E';
		private const char ColumnSeparator = '\x1D';
		private char _previous;

		public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
		{
			// Field 0 names the message type, and the positions of the other fields depend on that
			// type.
			var stroke = msg.Split(FieldSeparator).ToList();
			var type = GetMessageType(stroke[0]);

			if (type == DynamicMessageTypes.StartHand)
			{
				// Caption amounts are hundredths, so a field of "250" becomes 2.5, while other
				// software sends "2.5" directly.
				var startHandMessage = new StartHandMessageData
				{
					Type = DynamicMessageTypes.StartHand,
					GameNumber = Convert.ToInt64(stroke[1]),
					TableHwnd = sideSoftware.IsCaption() ? new IntPtr(long.Parse(stroke[2], NumberStyles.HexNumber)) : new IntPtr(long.Parse(stroke[2])),
					SBAmount = sideSoftware.IsCaption() ? stroke[3].ToInt() / 100.0 : Convert.ToDouble(stroke[3], CultureInfo.InvariantCulture),
					BBAmount = sideSoftware.IsCaption() ? stroke[4].ToInt() / 100.0 : Convert.ToDouble(stroke[4], CultureInfo.InvariantCulture),
					Ante = sideSoftware.IsCaption() ? stroke[5].ToInt() / 100.0 : Convert.ToDouble(stroke[5], CultureInfo.InvariantCulture),
					TableSize = Convert.ToInt32(stroke[6]),
					Players = new List<PlayerMessageData>(),
					OriginalMessage = msg
				};

				if (sideSoftware.IsCaption())
					startHandMessage.Heroname = stroke[7];

				// Caption messages carry the hero name at field 7, which pushes the player rows to
				// field 8; empty rows are skipped, and null players are dropped.
				foreach (var row in stroke[sideSoftware.IsCaption() ? 8 : 7].Split(RowSeparator).Where(x => !string.IsNullOrEmpty(x)))
				{
					var playerMessage = ParsePlayerMessage(row, sideSoftware);

					if (playerMessage != null)
						startHandMessage.Players.Add(playerMessage);
				}

				//modify antes
				if (sideSoftware.IsCaption() && startHandMessage.Ante > 0)
					startHandMessage.Players.ForEach(x => x.InitialStacksize += startHandMessage.Ante); 

				// Add throws if the same game number starts twice.
				_dynamicMessages.Add(startHandMessage.GameNumber, startHandMessage.TableHwnd);

				return startHandMessage;
			}

			if (type == DynamicMessageTypes.Action)
			{
				var actionMessage = new ActionMessageData
				{
					Type = DynamicMessageTypes.Action,
					GameNumber = Convert.ToInt64(stroke[1]),
					Nickname = stroke[2].Trim(),
					ActionType = GetActionType(stroke[3]),
					OriginalMessage = msg
				};

				// A blank nickname makes the action unusable, so parsing stops with an exception
				// instead of returning it.
				if (string.IsNullOrWhiteSpace(actionMessage.Nickname))
					throw new InvalidDataException($"Can't read nickname from dynamic action message = '{msg}'");

				actionMessage.TableHwnd = _dynamicMessages.GetValue(actionMessage.GameNumber);

				// Checks carry no amount; for other actions a blank amount field gives 0.
				if (actionMessage.ActionType != ActionTypes.Check)
				{
					actionMessage.BetAmount = string.IsNullOrWhiteSpace(stroke[4])
						? 0
						: sideSoftware.IsCaption()
							? stroke[4].ToInt() / 100.0
							: Convert.ToDouble(stroke[4], CultureInfo.InvariantCulture);
				}

				return actionMessage;
			}

			if (type == DynamicMessageTypes.Deal)
			{
				// The street code is shifted by two before the cast, so code 1 becomes enum value
				// 3.
				var dealMessage = new DealMessageData
				{
					Type = DynamicMessageTypes.Deal,
					GameNumber = Convert.ToInt64(stroke[1]),
					Street = (Streets) (Convert.ToInt32(stroke[2]) + 2),
					OriginalMessage = msg
				};

				dealMessage.TableHwnd = _dynamicMessages.GetValue(dealMessage.GameNumber);

				string cardsStr = null;
				// Every field from index 3 on is trimmed and joined; with no such fields cardsStr
				// stays null.
				for (int i = 3; i < stroke.Count; i++)
					cardsStr += stroke[i].Trim();

				// For these two caption variants the card text is replaced with a fixed string
				// chosen by street, so the board does not come from the message.
				if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
					cardsStr = dealMessage.Street == Streets.Flop ? "AsAdAh" :
						dealMessage.Street == Streets.Turn ? "Ac" : "2c";

				else if (sideSoftware == SideSoftware.WPNTools || sideSoftware == SideSoftware.IPokerTools)
				{
					// A rank written as "10" becomes "T", e.g. "10h" turns into "Th".
					if (cardsStr != null)
						cardsStr = cardsStr.Replace("10", "T");
				}

				// Cards are read only when text exists and either the street is the flop or the
				// text is exactly one card long, e.g. a turn of "Ac" passes but "AcKd" is skipped.
				if (!(cardsStr == null || (cardsStr.Length != 2 && dealMessage.Street != Streets.Flop)))
				{
					var cards = cardsStr.Trim().Remove("\0").GetCards();
					if (cards?.Count > 0)
						dealMessage.NewBoardCards.AddRange(cards);
				}

				return dealMessage;
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Converts msg string to Player
		/// </summary>
		/// <param name="stroke">Dynamic message stroke</param>
		/// <returns>Player or null if input data is missing</returns>
		/// <exception cref="InvalidDataException">In some cases if nickname is not parsed</exception>
		private static PlayerMessageData ParsePlayerMessage(string stroke, SideSoftware sideSoftware)
		{
			var playerStroke = stroke.Split(ColumnSeparator).ToList();
			var playerMessage = new PlayerMessageData();
			// Seat numbers arrive zero-based, so "0" becomes seat 1.
			playerMessage.SeatNmb = playerStroke[0].ToInt() + 1;

			//empty seat
			if (playerStroke[1] == "EmptySeat")
				return null;

			playerMessage.Nickname = playerStroke[1].Trim();

			// A row with only seat and nickname is treated as a sitting-out player.
			if (playerStroke.Count == 2)
			{
				playerMessage.IsSittingOut = true;
				return playerMessage;
			}

			// Rows with three or four columns lack stack, position or status and are dropped.
			if (playerStroke.Count < 5) return null;

			playerMessage.InitialStacksize = sideSoftware.IsCaption() ? playerStroke[2].ToInt() / 100.0 : Convert.ToDouble(playerStroke[2], CultureInfo.InvariantCulture);

			// A stack of -1 is stored as 1.
			if (playerMessage.InitialStacksize.IsAlmostEqual(-1, 1e-6)) // double value doesn't like equal operator
				playerMessage.InitialStacksize = 1;

			if (sideSoftware.IsCaption())
			{
				// For caption software a position of "-1" drops the player.
				if (playerStroke[3] == "-1")
					return null;
			}
			playerMessage.Position = GetPosition(playerStroke[3]);
			// The player counts as active only when the status column contains "1".
			playerMessage.IsSittingOut = !playerStroke[4].Contains("1");
			if (playerMessage.IsSittingOut) return playerMessage;

			if (string.IsNullOrWhiteSpace(playerMessage.Nickname))
				throw new InvalidDataException($"Can't read nickname from dynamic message stroke = '{stroke}'");

		    return playerMessage;
		}

		public static DynamicMessageTypes GetMessageType(string stroke)
		{
			switch (stroke)
			{
				case "StartHand":
					return DynamicMessageTypes.StartHand;
				case "Deal":
					return DynamicMessageTypes.Deal;
				case "Action":
					return DynamicMessageTypes.Action;
				default:
					throw new ArgumentException(stroke);
			}
		}

		[Pure]
		private static ActionTypes GetActionType(string s)
		{
			// A null character is read the same as "1", a fold; any unlisted code throws.
			switch (s)
			{
				case "\0":
				case "1":
					return ActionTypes.Fold;
				case "2":
					return ActionTypes.Call;
				case "4":
					return ActionTypes.Raise;
				case "8":
					return ActionTypes.Check;
				case "16":
					return ActionTypes.Bet;
				default:
					throw new ArgumentException("in getActionType");
			}
		}

		private static Positions GetPosition(string s)
		{
			// The number is used as a bit index, so "3" yields the flag value 8.
			return (Positions) (1 << s.ToInt());
		}

		#region Dictinaries

		/// <summary>
		/// Shared by all calls to Parse; maps a game number to the table handle from its StartHand
		/// message.
		/// </summary>
		private static Dictionary<long, IntPtr> _dynamicMessages = new Dictionary<long, IntPtr>();

		#endregion
	}
}
