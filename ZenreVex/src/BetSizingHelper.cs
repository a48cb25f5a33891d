/*
 * Decides whether an action in a hand matches a bet-sizing option. A match needs the same action
 * type and hand stage, an amount and an effective stack inside the option's ranges, and the
 * option's all-in flags to hold. ActionHitCase measures what was actually put in. ActionHitOpp
 * instead asks whether the option could have been chosen, comparing its range with the amounts the
 * player could have picked. Both convert chips into the option's unit through GetAmount,
 * GetStacksize or GetPossibleAmountRange.
 */
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitCase(ActionInHand actionInHand, Model.BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            // Calls and checks have no size of their own, so amount, stack and all-in are read
            // from the previous non-fold action, the one being answered. With no such action there
            // is nothing to measure and the option fails.
            if (bsOption.ActionType == Poker.ActionTypes.Call || bsOption.ActionType == Poker.ActionTypes.Check)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;
                // The type must match exactly here. The stack range is tested with zero tolerance,
                // while amounts allow 1E-3.
                if (actionInHand.Type != bsOption.ActionType ||
                    actionInHand.Street.ToHandStage() != bsOption.HandStage ||
                    !bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 1E-3) ||
                    !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.0))
                    return false;
                // IsAllin requires the answered action to be almost all-in and NotAllin requires
                // it not to be, so setting both makes every action fail.
                bool allinHit = bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true;
                if (!allinHit)
                    return false;
                if (bsOption.NotAllin)
                    return !actionInHand.PreviousNonFoldAction.IsAlmostAllin;
                return true;
            }

            if (actionInHand.Type != bsOption.ActionType || 
                actionInHand.Street.ToHandStage() != bsOption.HandStage || 
                !bsOption.AmountRange.Contains(GetAmount(actionInHand, bsOption), 1E-3) ||
                !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 1E-3))
                return false;
            if (bsOption.IsAllin && !actionInHand.IsAlmostAllin)
                return false;
            if (bsOption.NotAllin)
                return !actionInHand.IsAlmostAllin;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitOpp(ActionInHand actionInHand, Model.BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
        {
            if (bsOption.ActionType == Poker.ActionTypes.Call || bsOption.ActionType == Poker.ActionTypes.Check)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;
                // Unlike ActionHitCase, the type only has to be analogous under IsAnalogueTo.
                if (!actionInHand.Type.IsAnalogueTo(bsOption.ActionType) ||
                    actionInHand.Street.ToHandStage() != bsOption.HandStage ||
                    !bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 1E-3) ||
                    !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.0))
                    return false;
                bool allinHit = bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true;
                if (!allinHit)
                    return false;
                if (bsOption.NotAllin)
                    return !actionInHand.PreviousNonFoldAction.IsAlmostAllin;
                return true;
            }

            // For bets and raises the actual size is ignored. The option hits if any amount the
            // player could have chosen, in the option's unit, overlaps its range within 1E-3. The
            // all-in flags are not checked on this path.
            if (!actionInHand.Type.IsAnalogueTo(bsOption.ActionType) ||
                actionInHand.Street.ToHandStage() != bsOption.HandStage ||
                !GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 1E-3) ||
                !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 1E-3))
                return false;
            // A raise option also needs a raise to have been possible at this point.
            if (bsOption.ActionType == Poker.ActionTypes.Raise)
                return actionInHand.IsRaisePossible;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetStacksize(ActionInHand a, Model.BetSizingOption b)
        {
            // Unit flags are tried in the order ToPot, InBB, InM, ToPrevAction, and the first one
            // set decides. ToPot divides stack by the pot before the action, so 300 behind with a
            // pot of 100 gives 3.
            if (b.ToPot)
                return a.EffStacksize / a.EffPotBeforeAction;
            if (b.InBB)
                return a.EffStacksizeInBB;
            if (b.InM)
                return a.EffStacksizeInM;
            if (b.ToPrevAction)
                return a.EffStacksizeToPrevAction;
            throw new ArgumentException("wrong stacksize type");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetAmount(ActionInHand a, Model.BetSizingOption b)
        {
            if (b.ToPot)
                return a.AmountToPot;
            if (b.InBB)
                return a.AmountEffInBB;
            if (b.InM)
                return a.AmountEffInM;
            if (b.ToPrevAction)
                return a.AmountToPrevAction;
            throw new ArgumentException("wrong amount type");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, Model.BetSizingOption bs, Hand hand)
        {
            Range range = null;
            // Bet and raise take the range of legal sizes, while call and check collapse to the
            // single point AmountToCall.
            if (bs.ActionType == Poker.ActionTypes.Bet)
                range = actionInHand.PossibleBetAmountRange.Clone();
            else if (bs.ActionType == Poker.ActionTypes.Raise)
                range = actionInHand.PossibleRaiseAmountRange.Clone();
            else if (bs.ActionType == Poker.ActionTypes.Call)
                range = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            else if (bs.ActionType == Poker.ActionTypes.Check)
                range = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            else
                throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");

            // Here InBB is tried before ToPot, unlike GetStacksize. A bet range of 4 to 20 with a
            // big blind of 2 becomes 2 to 10.
            if (bs.InBB)
                return range.Divide(hand.BBAmount);
            if (bs.InM)
                return range.Divide(hand.M);
            if (bs.ToPot)
                return range.Divide(actionInHand.EffPotBeforeAction);
            if (bs.ToPrevAction)
            {
                // Without a previous action of positive amount no ratio exists, so a
                // default-constructed Range is returned rather than dividing by zero.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0.0)
                    return range.Divide(actionInHand.PreviousNonFoldAction.Amount);
                return new Range();
            }
            throw new NotImplementedException();
        }
    }
}
