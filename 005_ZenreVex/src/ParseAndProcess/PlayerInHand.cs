using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player of a hand: his seat and posts as parsed, and what Hand.Process computes from the
    /// actions (position, action rows, money won, showdown).
    /// </summary>
    public class PlayerInHand
    {
        public PlayerInHand(Hand hand)
        {
            Hand = hand;
        }

        public Hand Hand { get; }
        public int SeatNmb;
        public string Nickname;
        public double InitialStacksize;
        public Positions Position;
        public bool IsDealer;
        public bool IsHero;
        public bool IsReg;
        public PocketCards PocketCards;
        public bool IsCardsKnown => PocketCards != null;

        public bool PostedSmallBlindFirst;
        public bool PostedBigBlindFirst;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedStraddle;
        public bool PostedAnte;
        /// <summary>
        /// Blind money posted that is not a bet.
        /// </summary>
        public double PostedDead;

        public bool IsFolded;
        public bool WentToSd;
        public bool IsWinner;
        /// <summary>
        /// Chips put in the pot, uncalled bets returned.
        /// </summary>
        public double Invested;
        /// <summary>
        /// Chips taken from the pot.
        /// </summary>
        public double Collected;
        /// <summary>
        /// Net: collected minus invested.
        /// </summary>
        public double AmountWonInHand;
        /// <summary>
        /// All-in expectation minus the amount won, for a player all-in before the river with
        /// known cards; 0 otherwise.
        /// </summary>
        public double AllInEvDiff;
        public double RakePaid;
        public Streets? AlmostAllinStreet;
        public Streets LastActionStreet;

        public PreflopActionRows PreflopActionRow;
        public PostflopActionRows FlopActionRow;
        public PostflopActionRows TurnActionRow;
        public PostflopActionRows RiverActionRow;
        public PreflopActionFacing PreflopActionFacing;
        /// <summary>
        /// Last to act among the players on the flop.
        /// </summary>
        public bool IsInPositionFlop;
        /// <summary>
        /// First to act among the players on the flop.
        /// </summary>
        public bool IsOutOfPositionFlop;

        public override string ToString() => $"{SeatNmb}: {Nickname} {Position}";
    }
}
