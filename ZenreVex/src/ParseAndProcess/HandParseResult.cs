using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a hand history's text says, before processing: header, seats, posts, actions per
    /// street, board, shown cards and pots collected.
    /// </summary>
    public class HandParseResult
    {
        public long GameNumber;
        public Rooms Room;
        public DateTime DatePlayed;
        public string TableName;
        public int? TableSize;
        public int? DealerSeatNmb;
        public double? BBAmount;
        public double? SBAmount;
        public double? Ante;
        public double? Straddle;
        public Currencies Currency;
        public bool IsOmaha;
        public bool IsLimit;
        public bool IsPotLimit;
        public bool IsZoom;
        public bool IsCap;
        public TournamentInfo TournamentInfo;
        public string Board;
        public List<PlayerParsedData> PlayersParseData = new List<PlayerParsedData>();
        public List<StreetData> StreetDatas = new List<StreetData> { new StreetData { Street = Streets.Preflop } };
        /// <summary>
        /// Set when the Pacific reader added a big-blind poster missing from the seat list.
        /// </summary>
        public bool BBPosterFoundPacificProxy;
    }

    /// <summary>
    /// One player as the hand history's text gives him.
    /// </summary>
    public class PlayerParsedData
    {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool IsHero;
        public string PocketCards;
        public bool? PostedSmallBlind;
        public bool? PostedBigBlind;
        public bool PostedStraddle;
        public bool PostedAnte;
        /// <summary>
        /// Blind money posted that does not count as a bet, e.g. the small blind part of "posts
        /// small &amp; big blinds".
        /// </summary>
        public double PostedDead;
        /// <summary>
        /// Order of the player's blind post among all posts, 0 for none.
        /// </summary>
        public int BlindPostOrder;
        public double PotWonAtSd;
        public double ReturnedBet;
        public PlayerTournamentInfo TournamentInfo = new PlayerTournamentInfo();

        public override string ToString() => $"{SeatNmb}: {Nickname} ({Stacksize})";
    }

    /// <summary>
    /// A player's tournament result as a hand history reports it.
    /// </summary>
    public class PlayerTournamentInfo
    {
        public int? Place;
        public bool LeftTournament;
        public double Prize;
        public double Bounty;

        public void AddPrize(double prize) => Prize += prize;
        public void AddBounty(double bounty) => Bounty += bounty;
    }

    public interface IParseTrigger
    {
        bool Check();
    }

    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(Parsers.StringReader reader, bool readStacksize);
    }
}
