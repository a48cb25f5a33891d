using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Builds the hand being played at a table from one side software's messages: a StartHand
	/// message starts a game, the Action and Deal messages of that game add to it. Each call gives
	/// a new Hand of all the game's messages so far.
	/// </summary>
	public class HandFromMessageManager
	{
		private readonly Rooms _room;
		private readonly SideSoftware _sideSoftware;
		private readonly IHeronameProvider _heronameProvider;
		private readonly ITableTitleDataHelper _tableTitleDataHelper;
		private readonly IVerifyTableTitle _verifyTableTitle;
		/// <summary>
		/// The current game's messages, held in arrival order. messages[0] is cast to the start
		/// message, so it must be one. Access is guarded by locking this list.
		/// </summary>
		private readonly List<IDynamicMessageData> _messages = new List<IDynamicMessageData>();

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

		public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider, ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
		{
			_room = room;
			_sideSoftware = sideSoftware;
			_heronameProvider = heronameProvider;
			_tableTitleDataHelper = tableTitleDataHelper;
			_verifyTableTitle = verifyTableTitle;
		}

		/// <summary>
		/// Throws when the game wasn't started by a StartHand message or the table title doesn't
		/// fit the hand.
		/// </summary>
		public Hand GetHand(DynamicMessagesSequence msg)
		{
			List<IDynamicMessageData> messages;
			lock (_messages)
			{
				// A StartHand message drops the previous game. The new sequence's messages must
				// begin with the start message.
				if (msg.StartHandMessage != null)
					_messages.Clear();
				else if (_messages.Count == 0 || _messages[0].GameNumber != msg.GameNumber)
					throw new InvalidOperationException($"{_sideSoftware}: no StartHand message for game #{msg.GameNumber}");
				_messages.AddRange(msg.Messages);
				// A copy is taken under the lock, so the hand is built without holding it.
				messages = _messages.ToList();
			}

			var start = (StartHandMessageData)messages[0];
			var hand = new Hand
			{
				GameNumber = start.GameNumber,
				Room = _room,
				DatePlayed = DateTime.Now,
				TableHwnd = start.TableHwnd,
				TableSize = start.TableSize,
				SBAmount = start.SBAmount,
				BBAmount = start.BBAmount,
				Ante = start.Ante,
				DynamicMessage = msg
			};
			// Players are added in seat order, whatever order the message lists them in.
			foreach (var p in start.Players.OrderBy(x => x.SeatNmb))
				hand.Players.Add(new PlayerInHand(hand)
				{
					SeatNmb = p.SeatNmb,
					Nickname = p.Nickname,
					InitialStacksize = p.InitialStacksize,
					Position = p.Position,
					IsSittingOut = p.IsSittingOut,
					IsDealer = !p.IsSittingOut && p.Position == Positions.BTN,
					PostedSmallBlindFirst = !p.IsSittingOut && p.Position == Positions.SB,
					PostedBigBlindFirst = !p.IsSittingOut && p.Position == Positions.BB,
					PostedAnte = !p.IsSittingOut && start.Ante > 0
				});
			// The message's hero name wins. The provider is asked only when that name is null. If
			// Heroname stays null, no player is marked hero.
			hand.Heroname = start.Heroname ?? _heronameProvider?.GetHeroname(hand.Players.Select(x => x.Nickname));
			hand.Players.ForEach(x => x.IsHero = x.Nickname == hand.Heroname);

			// GetWindowText returns 0 on failure or for an empty title. The title then stays null
			// and no title data is read. Longer titles are cut to 511 characters.
			var title = new StringBuilder(512);
			hand.TableTitle = GetWindowText(hand.TableHwnd, title, title.Capacity) > 0 ? title.ToString() : null;
			if (hand.TableTitle != null && _tableTitleDataHelper != null)
			{
				var data = _tableTitleDataHelper.GetData(hand.TableTitle);
				// If the verifier rejects the title, this throws and no hand is returned.
				if (_verifyTableTitle != null && !_verifyTableTitle.IsValid(data, hand))
					throw new InvalidOperationException($"Table title \"{hand.TableTitle}\" doesn't fit hand #{hand.GameNumber}");
				hand.TableName = data.TableName;
				hand.IsOmaha = data.IsOmaha;
				hand.IsLimit = data.IsLimit;
				hand.IsPotLimit = data.IsPotLimit;
				hand.IsZoom = data.IsZoom;
				hand.IsCap = data.IsCap;
			}

			var street = new StreetData { Street = Streets.Preflop };
			hand.StreetDatas.Add(street);
			// Messages with another game number are skipped. Actions go to the latest street
			// opened.
			foreach (var message in messages.Skip(1).Where(x => x.GameNumber == hand.GameNumber))
			{
				if (message is ActionMessageData action)
					street.Actions.Add(new ActionInHand { Nickname = action.Nickname, Type = action.ActionType, Amount = action.BetAmount });
				else if (message is DealMessageData deal && deal.Street > street.Street)
				{
					// The turn and river take their first new card as the street card. The flop
					// has none.
					hand.StreetDatas.Add(street = new StreetData { Street = deal.Street, StreetBoardCards = deal.NewBoardCards, BoardStreetCard = deal.Street == Streets.Flop ? null : deal.NewBoardCards.FirstOrDefault() });
					// The board is rebuilt from every street's cards after each deal.
					hand.Board = new Board(string.Concat(hand.StreetDatas.SelectMany(x => x.StreetBoardCards ?? new List<Card>())));
				}
			}
			return hand;
		}
	}
}
