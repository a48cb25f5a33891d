using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What import needs of a hand: its number, room, date, text and each player's base stats in
    /// it.
    /// </summary>
    public class HandLightParseResult
    {
        public long GameNumber;
        public Rooms Room;
        public DateTime? DatePlayed;
        public bool IsTourney;
        public StringBuilder HH;
        public List<Player> PlayersParseData = new List<Player>();

        public static HandLightParseResult FromLiveHand(Hand hand, StringBuilder hh)
        {
            var result = new HandLightParseResult { GameNumber = hand.GameNumber, Room = hand.Room, DatePlayed = hand.DatePlayed, IsTourney = hand.IsTourney, HH = hh };
            // With no preflop street every player gets zero chances and zero cases, and Hands is
            // still 1.
            var preflop = hand.StreetDatas.FirstOrDefault(x => x.Street == Streets.Preflop)?.Actions ?? new List<ActionInHand>();

            // Sitting-out players get no row at all, not even Hands.
            foreach (var player in hand.Players.Where(x => !x.IsSittingOut))
            {
                var actions = preflop.Where(x => x.Nickname == player.Nickname).ToList();
                // A player with no preflop action has no VPIP chance.
                var first = actions.FirstOrDefault();
                // A limp chance is a first action with no raise before it.
                var limpOpp = first != null && !preflop.TakeWhile(x => x != first).Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet);
                var vpip = actions.Any(x => x.Type == ActionTypes.Call || x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet);

                result.PlayersParseData.Add(new Player
                {
                    Nickname = player.Nickname,
                    Room = hand.Room,
                    BaseStats = new BaseStats
                    {
                        Hands = 1,
                        VpipOpps = first != null ? 1 : 0,
                        VpipCases = vpip ? 1 : 0,
                        PfrCases = actions.Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet) ? 1 : 0,
                        LimpOpps = limpOpp ? 1 : 0,
                        LimpCases = limpOpp && first.Type == ActionTypes.Call ? 1 : 0
                    }
                });
            }

            return result;
        }
    }
}
