using System;
using System.Linq;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using JalriVo.LiveActions;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Builds one hand's live actions from the room state changes of its table, starting at the one
    /// that starts the hand. A seated user whose login key is known is the hero.
    /// </summary>
    public class PMHandLiveActionConverter : IHandLiveActionConveter<SCGameRoomStateChange>
    {
        const string RoomAbbreviation = "PMS";

        readonly PokerMasterSessionService _sessionService;
        readonly LiveHandActions _hand = new LiveHandActions();

        public PMHandLiveActionConverter(PokerMasterSessionService sessionService)
        {
            _sessionService = sessionService;
        }

        public LiveHandActions Convert(SCGameRoomStateChange message)
        {
            // The first HandStarted message opens the hand. Nothing in this class clears
            // StartHandLive afterwards, so one instance serves a single hand.
            if (_hand.StartHandLive == null && message.State == GameRoomState.HandStarted)
            {
                _hand.StartHandLive = ToStartHandLive(message);
            }
            else if (_hand.StartHandLive == null || message.GameNumber != _hand.GameNumber)
            {
                // Null means "nothing to report": no hand has started yet, or the message belongs
                // to another game number.
                return null;
            }
            else if (message.State == GameRoomState.PlayerActed)
            {
                // Each PlayerActed message adds one action, in the order the messages arrive.
                _hand.Actions.Add(new ActionLive { SeatNmb = message.ActionSeat, Type = message.Action, Amount = message.ActionAmount });
            }
            else if (message.State == GameRoomState.BoardDealt)
            {
                // Three, four and five cards make the flop, turn and river.
                _hand.Actions.Add(new DealLive(message.GameNumber) { Street = (Street)(message.Board.Length / 2 - 2), Board = message.Board });
            }
            else if (message.State == GameRoomState.HandEnded && !_hand.IsEnded)
            {
                // A HandEnded message is skipped once the hand already reports IsEnded, so the
                // hand gets no second summary from it.
                _hand.Actions.Add(new SummaryLive
                {
                    Date = ToDate(message.Time),
                    FinalPot = message.Pot,
                    SummaryPlayerInfos = message.Seats.Select(x => new SummaryPlayerInfoLive { SeatNmb = x.Seat, PotWon = x.Won, ShownCards = x.Cards }).ToList()
                });
            }

            // Every accepted message returns the whole hand so far. The actions are cloned, so a
            // caller changing them leaves the accumulated hand untouched. StartHandLive is passed
            // by reference.
            return new LiveHandActions { StartHandLive = _hand.StartHandLive, Actions = _hand.Actions.Select(x => x.Clone()).ToList() };
        }

        StartHandLive ToStartHandLive(SCGameRoomStateChange message)
        {
            // A seat is the hero when the session service has a key for its Uuid. A straddle seat
            // is marked only when the straddle amount is above zero.
            return new StartHandLive
            {
                GameNumber = message.GameNumber,
                Date = ToDate(message.Time),
                TableName = message.RoomName,
                RoomAbbreviation = RoomAbbreviation,
                TableSize = message.SeatsCount,
                IsOmaha = message.IsOmaha,
                SBAmount = message.SmallBlind,
                BBAmount = message.BigBlind,
                Ante = message.Ante,
                Straddle = message.Straddle,
                Seats = message.Seats.Select(x => new PlayerSeatInfoLive
                {
                    SeatNmb = x.Seat,
                    Nickname = x.Nickname,
                    Stacksize = x.Stack,
                    IsHero = _sessionService.FindKey(x.Uuid) != null,
                    PocketCards = x.Cards,
                    IsDealer = x.Seat == message.DealerSeat,
                    PostedSmallBlind = x.Seat == message.SmallBlindSeat,
                    PostedBigBlind = x.Seat == message.BigBlindSeat,
                    PostedStraddle = message.Straddle > 0 && x.Seat == message.StraddleSeat
                }).ToList()
            };
        }

        /// <summary>
        /// Time is Unix seconds, shown in the machine's local time zone.
        /// </summary>
        static DateTime ToDate(long time) => DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
    }
}
