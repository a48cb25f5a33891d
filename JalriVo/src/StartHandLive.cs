using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    /// <summary>
    /// The table as a live hand starts: seats with stacks and posts, blinds, ante and straddle.
    /// </summary>
    public class StartHandLive {
        public long GameNumber;
        public DateTime Date;
        public string TableName;
        /// <summary>
        /// The abbreviation of the room the hand is played in, e.g. "PMS".
        /// </summary>
        public string RoomAbbreviation;
        public int TableSize;
        public bool IsOmaha;
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public double Straddle;
        public List<PlayerSeatInfoLive> Seats = new List<PlayerSeatInfoLive>();

        /// <summary>
        /// Only a positive amount counts. Zero or a negative value means no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0;

        /// <summary>
        /// Throws when the seat is empty. The GetSmallBlind-style lookups below return null
        /// instead.
        /// </summary>
        public PlayerSeatInfoLive GetPlayer(int seatNmb) {
            var player = Seats.FirstOrDefault(x => x.SeatNmb == seatNmb);
            if (player == null)
                throw new InvalidOperationException($"Player on seat #{seatNmb} not found.");
            return player;
        }

        /// <summary>
        /// Throws like GetPlayer when nobody sits on the seat.
        /// </summary>
        public string GetNickname(int seatNmb) => GetPlayer(seatNmb).Nickname;

        /// <summary>
        /// Null when no seat posted. If several seats claim it, the first in Seats wins.
        /// </summary>
        public PlayerSeatInfoLive GetSmallBlind() => Seats.FirstOrDefault(x => x.PostedSmallBlind);

        public PlayerSeatInfoLive GetBigBlind() => Seats.FirstOrDefault(x => x.PostedBigBlind);

        public PlayerSeatInfoLive GetStraddlePoster() => Seats.FirstOrDefault(x => x.PostedStraddle);

        // 0 when no seat holds the position; seat numbers start at 1.
        public int GetDealerSeatNmb() => Seats.FirstOrDefault(x => x.IsDealer)?.SeatNmb ?? 0;

        public int GetSmallBlindsSeatNmb() => GetSmallBlind()?.SeatNmb ?? 0;

        public int GetBigBlindSeatNmb() => GetBigBlind()?.SeatNmb ?? 0;

        /// <summary>
        /// Checks seats first, then blinds and straddle. The first broken rule throws
        /// InvalidOperationException.
        /// </summary>
        public void Verify() {
            if (Seats == null || Seats.Count == 0)
                throw new InvalidOperationException("Hand has no seats");
            foreach (var seat in Seats) {
                // Seat numbers must run from 1 to TableSize inclusive.
                if (seat.SeatNmb <= 0 || seat.SeatNmb > TableSize)
                    throw new InvalidOperationException($"Invalid seatNmb {seat.SeatNmb} for table size {TableSize}");
                if (string.IsNullOrEmpty(seat.Nickname))
                    throw new InvalidOperationException($"Nickname on seat #{seat.SeatNmb} can't be empty");
            }
            // A count of distinct seat numbers below the seat count means a repeated number, e.g.
            // seats 1, 3, 3 give 2 against 3.
            if (Seats.Select(x => x.SeatNmb).Distinct().Count() != Seats.Count)
                throw new InvalidOperationException("Two players share one seat");
            // Only the big blind must be positive. SBAmount, Ante and Straddle are not checked.
            if (BBAmount <= 0)
                throw new InvalidOperationException($"Invalid big blind amount \"{BBAmount}\"");
            // A straddle amount needs a seat that posted it. A seat flagged PostedStraddle with
            // Straddle at 0 passes.
            if (HasStraddle && GetStraddlePoster() == null)
                throw new InvalidOperationException("Straddle is set but nobody posted it");
        }
    }

    public class PlayerSeatInfoLive {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool IsHero;
        public string PocketCards;
        public bool IsDealer;
        public bool PostedSmallBlind;
        public bool PostedBigBlind;
        public bool PostedStraddle;
    }
}
