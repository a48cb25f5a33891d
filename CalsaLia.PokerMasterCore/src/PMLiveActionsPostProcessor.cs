/*
 * Rewrites a hand's live actions in place and returns the same object. It first seeds each seat's
 * current-street bet and remaining stack from the blinds, ante and straddle on StartHandLive. It
 * then walks the actions in order: deals reset street tracking, and player actions are normalized
 * (the first postflop raise becomes a bet, call totals become increments, check amounts are
 * cleared, all-ins are flagged). The summary gets uncalled bets returned and shown cards copied
 * onto the seats. Each verifiable action is verified right after it is processed.
 */
using System.Linq;
using JalriVo;
using JalriVo.Common;
using JalriVo.LiveActions;
using System;

namespace CalsaLia.PokerMasterCore
{
    public class PMLiveActionsPostProcessor : ILiveActionPostProcessor
    {
        public LiveHandActions Process(LiveHandActions liveActions)
        {
            var startHand = liveActions.StartHandLive;
            if (startHand == null)
            {
                throw new InvalidOperationException("First live action should be StartHand");
            }

            // A straddle that is flagged on the hand but posted by no seat, while a big blind was
            // posted, is zeroed here, before the blind posts and stacks below are computed from
            // it.
            if (startHand.HasStraddle && !startHand.Seats.Any(x => x.PostedStraddle) && startHand.Seats.Any(x => x.PostedBigBlind))
            {
                startHand.Straddle = 0;
            }

            // Both maps are keyed by seat number, so ToDictionary throws if two seats share a
            // number.
            var betPerPlayer = startHand.Seats.ToDictionary(x => x.SeatNmb, x => GetBlindPostAmount(x));

            var stackSizePerPlayer = startHand.Seats.ToDictionary(x => x.SeatNmb, x => GetStackAfterBlinds(x));

            startHand.Verify();

            var currentStreet = Street.Preflop;

            // Stays false from a deal until the first raise on that street. While it is false,
            // every postflop player action first zeroes all tracked bets, so amounts from the
            // previous street are not carried into the new one.
            bool actionSetBack = false;
            foreach (var action in liveActions.Actions)
            {
                if(action is DealLive)
                {//We start new street
                    currentStreet = ((DealLive)action).Street;
                    actionSetBack = false;
                }
                else if(action is ActionLive)
                {
                    if (currentStreet != Street.Preflop && !actionSetBack)
                    {
                        foreach (var seatNmb in betPerPlayer.Keys.ToList())
                        {
                            betPerPlayer[seatNmb] = 0;
                        }                        
                    }

                    var act = (ActionLive)action;
                    if (!act.Type.HasValue)
                    {
                        throw new InvalidCastException("ActionType can't be null");
                    }

                    // Only a raise seen while actionSetBack is false on a postflop street becomes
                    // a bet; later raises on the same street stay raises.
                    if (currentStreet != Street.Preflop && act.Type.Value == ActionType.Raise && !actionSetBack)
                    {
                        //First aggressive action on a new street is a bet
                        act.Type = ActionType.Bet;
                        actionSetBack = true;
                    }

                    if (act.Type != ActionType.Fold && act.Type != ActionType.Check && !act.Amount.HasValue)
                    {
                        throw new InvalidOperationException("Action amount can't be null");
                    }

                    // curAmount keeps the total sent for the action, even after a call's Amount is
                    // reduced below. Example: a seat with 2 in calls to 6, so Amount becomes 4,
                    // the stack drops by 6-2=4, and the tracked bet becomes 6.
                    var curAmount = act.Amount ?? 0;
                    if (act.Type.Value == ActionType.Call
                        && betPerPlayer.TryGetValue(act.SeatNmb, out var previousBet))
                    {//PokerMaster sends total action amount, convert to only difference
                        act.Amount -= previousBet;
                    }

                    if(act.Type.Value == ActionType.Check)
                    {//Clean info from poker master
                        act.Amount = null;
                    }

                    if (act.Type.Value == ActionType.Raise)
                    {
                        // A raise to 10 by a seat with 2 already in gives a difference of 8; a
                        // seat with no tracked bet uses the full amount.
                        act.RaiseAmountDifference = betPerPlayer.ContainsKey(act.SeatNmb) ? act.Amount.Value - betPerPlayer[act.SeatNmb] : act.Amount.Value;
                    }

                    // The subtraction uses the seat's bet from before this action, because the map
                    // is only updated further down.
                    stackSizePerPlayer[act.SeatNmb] -= curAmount - (betPerPlayer.ContainsKey(act.SeatNmb) ? betPerPlayer[act.SeatNmb] : 0);

                    // The 0.0001 threshold absorbs floating-point leftovers, so a stack reduced to
                    // about zero still counts as all-in.
                    act.IsAllin = stackSizePerPlayer[act.SeatNmb] <= 0.0001;

                    // Folds and checks carry no amount, so they leave the seat's tracked bet
                    // unchanged.
                    if (curAmount > 0)
                    {//Set new street amounts
                        if (betPerPlayer.ContainsKey(act.SeatNmb))
                        {
                            betPerPlayer[act.SeatNmb] = curAmount;
                        }
                        else
                        {
                            betPerPlayer.Add(act.SeatNmb, curAmount);
                        }
                    }
                }
                else if (action is SummaryLive)
                {
                    var summaryInfo = (SummaryLive)action;

                    // Works on the bets of the last street tracked. Example: a seat with 50 in
                    // against a highest other bet of 20 gets 30 returned, and 30 is taken off its
                    // PotWon.
                    foreach (var plPair in betPerPlayer)
                    {
                        var betForSeat = plPair.Value;
                        var seatNmb = plPair.Key;
                        
                        var currentHighestBet = betPerPlayer
                                .Where(x => x.Key != seatNmb)
                                .MaxOrDefault(x => x.Value);
                        if ((betForSeat - currentHighestBet) > 0.001)
                        {//Player has uncalled bet, return it
                            var uncalledBetPlayer = summaryInfo.GetPlayerInfo(seatNmb);
                            uncalledBetPlayer.ReturnedBet = betForSeat - currentHighestBet;
                            uncalledBetPlayer.PotWon -= uncalledBetPlayer.ReturnedBet.Value;
                        }
                    }

                    //Update showed cards
                    foreach (var showedCards in summaryInfo.SummaryPlayerInfos)
                    {
                        // Only players who showed cards overwrite their seat's pocket cards on the
                        // start-hand record.
                        if (!showedCards.HasShownCards)
                            continue;

                        liveActions.StartHandLive.GetPlayer(showedCards.SeatNmb).PocketCards = showedCards.ShownCards;
                    }
                }
                else if(action is ShowedCardsLive)
                {
                    var show = (ShowedCardsLive)action;
                    // Shown cards that arrive as their own action are copied onto the seat
                    // straight away, before any summary.
                    liveActions.StartHandLive.GetPlayer(show.SeatNmb).PocketCards = show.PoketCards;
                }

                (action as IVerifiableLiveAction)?.Verify();
            }

            return liveActions;

            // Blind posts are capped at the stack left after the ante. Example: a stack of 1.5
            // with ante 0.5 on a big blind of 2 posts 1. A straddle amount is not capped, and the
            // result is floored at 0.
            double GetBlindPostAmount(PlayerSeatInfoLive seat)
            {
                double amount;

                if (seat.SeatNmb == startHand.GetBigBlindSeatNmb())
                {
                    amount = Math.Min(startHand.BBAmount, seat.Stacksize - startHand.Ante);
                }
                else if(seat.SeatNmb == startHand.GetSmallBlindsSeatNmb())
                {
                    amount = Math.Min(startHand.SBAmount, seat.Stacksize - startHand.Ante);
                }
                else
                {
                    if (seat.PostedStraddle)
                    {
                        amount = startHand.Straddle;
                    }
                    else
                    {
                        amount = 0;
                    }
                }

                return Math.Max(0, amount);
            }

            double GetStackAfterBlinds(PlayerSeatInfoLive seat)
            {
                double amount;

                // The ante comes off every seat, then the posted blind or straddle. A stack of 100
                // with ante 1 on the big blind of 2 leaves 97, and the result never goes below zero.
                amount = seat.Stacksize - startHand.Ante;
                // The big blind is tested first, so a seat that matches both blind seat numbers is
                // charged only the big blind.
                if (seat.SeatNmb == startHand.GetBigBlindSeatNmb())
                {
                    amount -= startHand.BBAmount;
                }
                else if (seat.SeatNmb == startHand.GetSmallBlindsSeatNmb())
                {
                    amount -= startHand.SBAmount;
                }
                else if (seat.PostedStraddle)
                {
                    amount -= startHand.Straddle;
                }

                return Math.Max(0, amount);
            }
        }
    }
}
