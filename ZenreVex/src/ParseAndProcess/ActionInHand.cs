using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One action of a hand. Amount is the chips the action adds for a bet or call, and the
    /// street total the player raises to for a raise. The rest is set by Hand.Process.
    /// </summary>
    public class ActionInHand
    {
        public ActionTypes Type;
        public double Amount;
        public string Nickname;
        public Streets Street;
        /// <summary>
        /// The text says the player is all-in.
        /// </summary>
        public bool IsAllin;

        public PlayerInHand Player;
        /// <summary>
        /// The last action before this one on the street that is not a fold.
        /// </summary>
        public ActionInHand PreviousNonFoldAction;
        /// <summary>
        /// After the action the player has less than a big blind behind, or the text says all-in.
        /// </summary>
        public bool IsAlmostAllin;
        public bool IsRaisePossible;
        public double AmountToCall;
        /// <summary>
        /// The chips the action puts in the pot.
        /// </summary>
        public double AmountInvested;
        /// <summary>
        /// The pot (all chips in the middle) before the action.
        /// </summary>
        public double EffPotBeforeAction;
        /// <summary>
        /// The smaller of the player's stack and the biggest stack of the players still in, as
        /// they stand before the action.
        /// </summary>
        public double EffStacksize;
        /// <summary>
        /// The amount capped by what the other players still in can match.
        /// </summary>
        public double AmountEff;
        public Range PossibleBetAmountRange;
        /// <summary>
        /// Raise-to amounts from the minimum raise to all-in.
        /// </summary>
        public Range PossibleRaiseAmountRange;
        /// <summary>
        /// Who acts after this action; null when the betting is over.
        /// </summary>
        public PlayerInHand NextPlayerToAct;

        public double AmountToPot => EffPotBeforeAction > 0 ? Amount / EffPotBeforeAction : 0;
        public double AmountEffInBB => AmountEff / Player.Hand.BBAmount;
        public double AmountEffInM => AmountEff / Player.Hand.M;
        public double AmountToPrevAction => PreviousNonFoldAction != null && PreviousNonFoldAction.Amount > 0 ? Amount / PreviousNonFoldAction.Amount : 0;
        public double EffStacksizeInBB => EffStacksize / Player.Hand.BBAmount;
        public double EffStacksizeInM => EffStacksize / Player.Hand.M;
        public double EffStacksizeToPrevAction => PreviousNonFoldAction != null && PreviousNonFoldAction.Amount > 0 ? EffStacksize / PreviousNonFoldAction.Amount : 0;

        public override string ToString() => $"{Nickname}: {Type} {Amount}";
    }
}
