/*
 * Holds a seat's starting state for a live hand and converts it to and from the parsed
 * PlayerInHand form. Seat numbers here are one lower than in PlayerInHand, so each conversion
 * shifts them by one. FromPlayerInHand derives the opening forced bet from which blinds the player
 * posted.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    using Common;

    using Entities;

    using ParseAndProcess;

    public class InitialSeatStateLive
    {
        #region Properties

        public int SeatNmb
        {
            get;
            set;
        }

        public string Nickname
        {
            get;
            set;
        }

        public double Stacksize
        {
            get;
            set;
        }

        public bool PostedBigBlind
        {
            get;
            set;
        }

        public bool PostedSmallBlind
        {
            get;
            set;
        }

        public bool PostedBigBlindOutOfQueue
        {
            get;
            set;
        }

        public bool PostedSmallBlindOutOfQueue
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the player posted none of the blinds that FromPlayerInHand checks; otherwise
        /// it is the blind amount already in front of the seat when the hand starts.
        /// </summary>
        public double? InitialBetAmount
        {
            get;
            set;
        }

        public Positions Position
        {
            get;
            set;
        }

        public bool IsDealer
        {
            get;
            set;
        }

        public bool IsHero
        {
            get;
            set;
        }

        public bool PostedStraddle;

        public PocketCards PocketCards
        {
            get;
            set;
        }

        #endregion

        #region Public Methods and Operators

        public static InitialSeatStateLive FromPlayerInHand(PlayerInHand player, double sbAmount, double bbAmount)
        {
            // SeatNmb is one lower than the PlayerInHand seat, so seat 3 becomes 2, which matches
            // the index that HandLiveBuilder uses for SeatsStates.
            var state = new InitialSeatStateLive
            {
                SeatNmb = player.SeatNmb - 1,
                Nickname = player.Nickname,
                Stacksize = player.InitialStacksize,
                PostedBigBlind = player.PostedBigBlindFirst,
                PostedSmallBlind = player.PostedSmallBlindFirst,
                PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                Position = player.Position,
                IsDealer = player.IsDealer,
                IsHero = player.IsHero,
                PocketCards = player.PocketCards,
                PostedStraddle = player.PostedStraddle
            };
            // A blind posted first sets the bet, with the big blind taking priority over the small
            // blind; a big blind posted out of queue then overrides it. For example, with sb 0.5
            // and bb 1, a player who posted the small blind first and the big blind out of queue
            // starts at 1.
            if (player.PostedBigBlindFirst)
                state.InitialBetAmount = bbAmount;
            else if (player.PostedSmallBlindFirst)
                state.InitialBetAmount = sbAmount;
            if (player.PostedBigBlindOutOfQueue)
                state.InitialBetAmount = bbAmount;
            return state;
        }

        public PlayerInHand ToPlayerInHand()
        {
            // Adds one back to SeatNmb. Position, PocketCards and InitialBetAmount are not copied,
            // so a round trip through FromPlayerInHand does not restore them.
            return new PlayerInHand(null)
            {
                SeatNmb = SeatNmb + 1,
                Nickname = Nickname,
                InitialStacksize = Stacksize,
                PostedBigBlindFirst = PostedBigBlind,
                PostedSmallBlindFirst = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                IsDealer = IsDealer,
                IsHero = IsHero,
                PostedStraddle = PostedStraddle
            };
        }

        public override string ToString()
        {
            // Prints the shifted-down SeatNmb, not the PlayerInHand seat number.
            return string.Format("Seat {0}: {1} {2}", SeatNmb, Nickname, Stacksize);
        }

        #endregion
    }
}
