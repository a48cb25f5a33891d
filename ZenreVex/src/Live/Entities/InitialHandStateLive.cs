using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The table as a live hand starts: game, blinds, ante, button and seats, numbered from 0.
    /// </summary>
    public class InitialHandStateLive
    {
        public long GameNumber;
        public DateTime StartDate;
        public string TableName;
        public int TableSize;
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public int DealerSeatNmb;
        public List<InitialSeatStateLive> Seats = new List<InitialSeatStateLive>();

        public bool HasHero => Seats.Any(x => x.IsHero);

        /// <summary>
        /// Null when no seat is the hero.
        /// </summary>
        public string Heroname => Seats.FirstOrDefault(x => x.IsHero)?.Nickname;

        /// <summary>
        /// Null when no player sits on that seat.
        /// </summary>
        public InitialSeatStateLive FindSeat(int seatNmb) => Seats.FirstOrDefault(x => x.SeatNmb == seatNmb);

        /// <summary>
        /// Throws instead of returning null, for callers that require a nickname.
        /// </summary>
        public string GetNickname(int seatNmb) => FindSeat(seatNmb)?.Nickname ?? throw new InvalidOperationException($"Player on seat #{seatNmb} not found.");
    }
}
