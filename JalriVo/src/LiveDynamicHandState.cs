using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    public partial class LiveDynamicHandState {
        public Dictionary<string, LiveDynamicSeatState> SeatStates;

        public LiveDynamicHandState(StartHandLive initialState) {
            _initialState = initialState;
            // ToDictionary throws on a duplicate nickname, so two seats must never share one.
            // Every seat starts with no last action and a bet of 0.
            SeatStates = initialState.Seats.ToDictionary(x => x.Nickname, x => new LiveDynamicSeatState {Nickname = x.Nickname, SeatNmb = x.SeatNmb});
            // Starts empty.
            FoldedPlayers = new HashSet<string>();
        }
    }

    public class LiveDynamicSeatState {
        public string Nickname;
        public int SeatNmb;
        public ActionType? LastActionOnStreet;
        public double BetAmount;
    }

    public partial class DynamicSeatSorterByDistance {
        public DynamicSeatSorterByDistance(int seatNmb, int tablesSize) {
            _seatNmb = seatNmb;
            _tablesSize = tablesSize;
        }
    }
}
