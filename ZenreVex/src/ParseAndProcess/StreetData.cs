using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street of a hand: the cards dealt on it and its actions in order.
    /// </summary>
    public class StreetData
    {
        public Streets Street;
        public List<ActionInHand> Actions = new List<ActionInHand>();
        /// <summary>
        /// Cards dealt on this street: three on the flop, one on the turn or river.
        /// </summary>
        public List<Card> StreetBoardCards;
        /// <summary>
        /// The turn or river card.
        /// </summary>
        public Card BoardStreetCard;
        /// <summary>
        /// Players still in the hand when the street starts; set by Hand.Process.
        /// </summary>
        public List<PlayerInHand> Players;
        /// <summary>
        /// The pot at the end of the street; set by Hand.Process.
        /// </summary>
        public double Pot;

        public override string ToString() => $"{Street}: {Actions.Count} actions";
    }
}
