using System;
using System.Collections.Generic;
using System.Linq;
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
        public bool IsSittingOut;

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
        /// True when the player called, bet or raised preflop.
        /// </summary>
        public bool DidVpip => Hand.GetAllActions().Any(x => x.Street == Streets.Preflop && x.Nickname == Nickname && (x.Type == ActionTypes.Call || x.Type == ActionTypes.Bet || x.Type == ActionTypes.Raise));
        /// <summary>
        /// All-in expectation minus the amount won, for a player all-in before the river with
        /// known cards; 0 otherwise.
        /// </summary>
        public double AllInEvDiff;
        /// <summary>
        /// Share of the pot by equity (0..1) of a player all-in before the river with known cards;
        /// null otherwise.
        /// </summary>
        public double? WinAllInChance;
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

        public double InitialStacksizeInBB => InitialStacksize / Hand.BBAmount;
        public double InitialStacksizeInM => InitialStacksize / Hand.M;
        /// <summary>
        /// The smaller of his stack and the biggest stack of the other seated players.
        /// </summary>
        public double EffInitialStacksize => EffStack(InitialStacksize, Others.Select(x => x.InitialStacksize));
        public double EffInitialStacksizeInBB => EffInitialStacksize / Hand.BBAmount;
        public double EffInitialStacksizeInM => EffInitialStacksize / Hand.M;
        /// <summary>
        /// The effective stack against the players who act after him preflop.
        /// </summary>
        public double EffStackAmongNextPlayers
        {
            get
            {
                var order = Hand.GetActingOrder(Streets.Preflop);
                return EffStack(InitialStacksize, order.Skip(order.IndexOf(this) + 1).Select(x => x.InitialStacksize));
            }
        }
        public double EffStackAmongNextPlayersInBB => EffStackAmongNextPlayers / Hand.BBAmount;
        public double EffStackAmongNextPlayersInM => EffStackAmongNextPlayers / Hand.M;
        public bool IsFirstToActInHand => Hand.FirstPlayerToAct == this;
        /// <summary>
        /// His stack after this hand, the stack he starts the next one with.
        /// </summary>
        public double EstimatedInitialStackInNextHand => InitialStacksize - Invested + Collected;
        public double EstimatedEffInitialStackInNextHand => EffStack(EstimatedInitialStackInNextHand, Others.Select(x => x.EstimatedInitialStackInNextHand));
        /// <summary>
        /// The position the button's move gives him in the next hand.
        /// </summary>
        public Positions EstimatedPositionInNextHand => Position.GetNextPosition(Hand.EstimatedActivePlayersCountInNextHand, false);

        private IEnumerable<PlayerInHand> Others => Hand.Players.Where(x => x != this && !x.IsSittingOut);

        private static double EffStack(double stack, IEnumerable<double> others) => Math.Min(stack, others.DefaultIfEmpty(0).Max());

        public override string ToString() => $"{SeatNmb}: {Nickname} {Position}";
    }
}
