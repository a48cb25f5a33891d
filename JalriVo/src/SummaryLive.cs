using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    /// <summary>
    /// The end of a live hand: when it ended, the final pot and, per seat, what it won, got back and
    /// showed.
    /// </summary>
    public class SummaryLive : ILiveAction {
        public DateTime Date;
        public double FinalPot;
        public List<SummaryPlayerInfoLive> SummaryPlayerInfos = new List<SummaryPlayerInfoLive>();

        /// <summary>
        /// Returns null when the seat is missing. GetPlayerInfo throws instead.
        /// </summary>
        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb) => SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);

        public SummaryPlayerInfoLive GetPlayerInfo(int seatNmb) {
            var info = FindPlayerInfo(seatNmb);
            if (info == null)
                throw new InvalidOperationException($"Summary of seat #{seatNmb} not found.");
            return info;
        }

        public ILiveAction Clone() {
            // Each per-seat entry is copied, so editing the clone's list or entries leaves this
            // summary unchanged.
            return new SummaryLive {
                Date = Date,
                FinalPot = FinalPot,
                SummaryPlayerInfos = SummaryPlayerInfos.Select(x => new SummaryPlayerInfoLive {SeatNmb = x.SeatNmb, PotWon = x.PotWon, ReturnedBet = x.ReturnedBet, ShownCards = x.ShownCards}).ToList()
            };
        }
    }

    public class SummaryPlayerInfoLive {
        public int SeatNmb;
        public double PotWon;
        /// <summary>
        /// Nullable, so "nothing recorded" (null) stays distinct from a return of 0.
        /// </summary>
        public double? ReturnedBet;
        public string ShownCards;

        /// <summary>
        /// Null and empty both count as not shown.
        /// </summary>
        public bool HasShownCards => !string.IsNullOrEmpty(ShownCards);
    }

    public class ShowedCardsLive : ILiveAction {
        public int SeatNmb;
        public string PoketCards;

        public ILiveAction Clone() {
            return new ShowedCardsLive {SeatNmb = SeatNmb, PoketCards = PoketCards};
        }
    }
}
