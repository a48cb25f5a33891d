using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The test of a player's hand against the filter.
    /// </summary>
    public partial class Filter
    {
        public List<ActionInFilter> GetAllPlayerActions(Streets? street = null)
        {
            // A null street takes every street; the player's actions come in street order, then
            // row order.
            return Streets.Where(x => street == null || x.Street == street).OrderBy(x => x.Street)
                .SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).Where(x => x.IsPlayersAction).ToList();
        }

        public bool IsPreflopFilter()
        {
            // Also true when no street holds a player's action, since All over nothing is true.
            return Streets.Where(x => x.ActionRows.Any(r => r.Actions.Any(a => a.IsPlayersAction))).All(x => x.Street == Poker.Streets.Preflop);
        }

        /// <summary>
        /// Whether the filter looks at the board: board groups, or a hand-strength card (made with
        /// the board).
        /// </summary>
        public bool DependsOnBoard()
        {
            // An empty expression means the hand-strength card sets no condition.
            return BoardGroupsIds.Count > 0 || new HandStrengthProxy(HandStregth?.Card).Exression != string.Empty;
        }

        /// <summary>
        /// Whether the filter looks at the player's pocket cards through a preflop range.
        /// </summary>
        public bool DependsOnHoleCardsPs()
        {
            return HandStregth != null && !HandStregth.IsFullPreflopRange && HandStregth.PreflopRange != null;
        }

        public bool IsLastPlayersActionRaise()
        {
            // False when the filter has no player's action.
            return GetAllPlayerActions().LastOrDefault()?.Type == ActionTypes.Raise;
        }

        /// <summary>
        /// The last row with a player's action is the player's decision: Opp when every row before it is matched, the
        /// hand options, board groups and hand strength hold and the player acts there in the row's spot (positions, stacks,
        /// players, reg or fish); Case when his action matches the row in full and every later row is matched too.
        /// hitedAction is the player's action at the decision. Streets are ANDed in order, or ORed when IsStreetsOR.
        /// </summary>
        public CaseOpp Check(Hand hand, PlayerInHand player, out ActionInHand hitedAction)
        {
            hitedAction = null;
            var result = new CaseOpp();
            // Failing hand options or board groups gives neither Opp nor Case.
            if (!HitsHandOptions(hand, player) || !HitsBoardGroups(hand))
                return result;
            // Streets with actions or street details only, in street order.
            var streets = Streets.Where(x => x.ActionRows.Any(r => r.Actions.Count > 0) || x.StreetDetails != null).OrderBy(x => x.Street).ToList();
            // Null when no street holds a player's action.
            var decisive = streets.LastOrDefault(x => x.ActionRows.Any(r => r.Actions.Any(a => a.IsPlayersAction)));
            if (IsStreetsOR && streets.Count > 0)
            {
                foreach (var street in streets)
                {
                    var streetResult = CheckStreet(hand, player, street, street == decisive, out var action);
                    // In OR mode the action kept is the one from the first street that gives an
                    // Opp.
                    hitedAction = hitedAction ?? (streetResult.Opp ? action : null);
                    result.Opp |= streetResult.Opp;
                    result.Case |= streetResult.Case;
                }
            }
            else
            {
                // In AND mode both start true and each street can only clear them.
                result.Opp = result.Case = true;
                foreach (var street in streets)
                {
                    var streetResult = CheckStreet(hand, player, street, street == decisive, out var action);
                    if (street == decisive)
                        hitedAction = action;
                    // Streets after the decisive one affect only Case; with no decisive street,
                    // every street counts for Opp.
                    if (decisive == null || street.Street <= decisive.Street)
                        result.Opp &= streetResult.Opp;
                    result.Case &= streetResult.Case;
                }
            }
            var strength = CheckHandStrength(hand, player);
            result.Opp &= strength.Opp;
            // Case needs Opp, so a case is never counted without an opportunity.
            result.Case &= result.Opp && strength.Case;
            return result;
        }

        private CaseOpp CheckStreet(Hand hand, PlayerInHand player, StreetFilterOptions street, bool decisive, out ActionInHand hitedAction)
        {
            hitedAction = null;
            var data = hand.StreetDatas.FirstOrDefault(x => x.Street == street.Street);
            var details = street.StreetDetails;
            // The player must be on the street, and the player count and initial pot must fall in
            // their ranges.
            if (data == null || !data.Players.Contains(player)
                || details?.InitialPlayersCountRange != null && !details.InitialPlayersCountRange.Contains(data.Players.Count)
                || details?.InitialPotRange != null && !details.InitialPotRange.Contains(InitialPot(hand, street.Street) / hand.BBAmount))
                return new CaseOpp();
            var rows = street.ActionRows.Where(x => x.Actions.Count > 0).ToList();
            // Only the decisive street has a decision row; elsewhere -1, so Opp starts true and
            // falls only if a row finds no action.
            var decision = decisive ? rows.FindLastIndex(x => x.Actions.Any(a => a.IsPlayersAction)) : -1;
            var result = new CaseOpp { Opp = decision < 0, Case = true };
            // Each row searches after the action matched by the previous row, so rows match
            // actions in order and none is used twice.
            var from = 0;
            for (var r = 0; r < rows.Count; r++)
            {
                int found;
                if (r == decision)
                {
                    // At the decision the player's next action is taken; first only its spot is
                    // tested.
                    found = data.Actions.FindIndex(from, x => x.Nickname == player.Nickname);
                    if (found < 0 || !rows[r].Actions.Any(x => x.IsPlayersAction && Matches(x, data, found, player, true)))
                        return new CaseOpp();
                    hitedAction = data.Actions[found];
                    result.Opp = true;
                    // Spot matched but the choice differs: Opp without Case.
                    if (!rows[r].Actions.Any(x => x.IsPlayersAction && Matches(x, data, found, player, false)))
                        return new CaseOpp { Opp = true };
                }
                else
                {
                    found = -1;
                    for (var i = from; i < data.Actions.Count && found < 0; i++)
                    {
                        // After the first row the search stops at the player's own action, so a
                        // later row cannot match past it.
                        if (rows[r].Actions.Any(x => Matches(x, data, i, player, false)))
                            found = i;
                        else if (r > 0 && data.Actions[i].Nickname == player.Nickname)
                            break;
                    }
                    // A row missing after the decision keeps Opp, since the decision was reached;
                    // a row missing before it gives neither.
                    if (found < 0)
                        return new CaseOpp { Opp = r > decision && decision >= 0 };
                }
                from = found + 1;
            }
            return result;
        }

        private static double InitialPot(Hand hand, Streets street)
        {
            var previous = hand.StreetDatas.LastOrDefault(x => x.Street < street);
            // On the first street the pot is blinds, straddle and ante for every player, for
            // example 0.5 + 1 + 0 + 0.1 × 6 = 2.1.
            return previous?.Pot ?? hand.SBAmount + hand.BBAmount + hand.Straddle + hand.Ante * hand.Players.Count;
        }

        /// <summary>
        /// Whether the action at index in the street matches the filter's action; spotOnly leaves out what the player
        /// chooses (type, amount, all-in, limp, first raise).
        /// </summary>
        private static bool Matches(ActionInFilter filterAction, StreetData street, int index, PlayerInHand player, bool spotOnly)
        {
            var action = street.Actions[index];
            // Falls back to finding the actor by nickname.
            var actor = action.Player ?? street.Players.FirstOrDefault(x => x.Nickname == action.Nickname);
            var hand = actor.Hand;
            // IsPlayersAction must agree with whether the action belongs to the tested player.
            if (filterAction.IsPlayersAction != (action.Nickname == player.Nickname) || !filterAction.Positions.Intersect(actor.Position))
                return false;
            var before = street.Actions.Take(index).ToList();
            var after = street.Actions.Skip(index + 1).ToList();
            // Any bet or raise earlier on this street.
            var raisedBefore = before.Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet);
            // The overlap parameters are prepared on demand when the filter action has none yet.
            var pars = filterAction.OverlapHelper ?? filterAction.PrepareToOverlapCheking().OverlapHelper;
            // A null parameter or range sets no condition; ranges get a 1e-6 tolerance.
            bool Is(bool? par, bool value) => par == null || par == value;
            bool In(Range range, double value) => range == null || range.Contains(value, 1e-6);
            // A limp is a preflop call with no bet or raise before it. The bet-to-effective-stack
            // ratio is 0 when the effective stack is 0, avoiding a division by zero.
            if (!spotOnly && (filterAction.Type != action.Type
                || !Is(pars.OnlyAllin, action.IsAllin) || !Is(pars.ExcludeAllin, !action.IsAllin)
                || !Is(pars.IsLimp, street.Street == Poker.Streets.Preflop && action.Type == ActionTypes.Call && !raisedBefore)
                || !Is(pars.IsNotLimp, !(street.Street == Poker.Streets.Preflop && action.Type == ActionTypes.Call && !raisedBefore))
                || !Is(pars.IsFirstRaiseOnStreet, (action.Type == ActionTypes.Raise || action.Type == ActionTypes.Bet) && !raisedBefore)
                || !In(pars.AmountInBBRange, action.Amount / hand.BBAmount) || !In(pars.AmountInMRange, action.Amount / hand.M)
                || !In(pars.AmountToPotRange, action.AmountToPot) || !In(pars.AmountToPrevActionRange, action.AmountToPrevAction)
                || !In(pars.BetSizeToEffStackRange, action.EffStacksize > 0 ? action.Amount / action.EffStacksize : 0)))
                return false;
            // Fish means not reg. Players left counts the street's players who have not folded
            // before this action on this street.
            return Is(pars.IsFirstNonFoldActionOnStreet, before.All(x => x.Type == ActionTypes.Fold))
                && Is(pars.IsLastNonFoldActionOnStreet, after.All(x => x.Type == ActionTypes.Fold))
                && Is(pars.IsFirstPlayersActionOnStreet, before.All(x => x.Nickname != action.Nickname))
                && Is(pars.IsLastPlayersActionOnStreet, after.All(x => x.Nickname != action.Nickname))
                && Is(pars.IsHeroByNickname, actor.IsHero) && Is(pars.IsNotHeroByNickname, !actor.IsHero)
                && Is(pars.IsReg, actor.IsReg) && Is(pars.IsFish, !actor.IsReg)
                && Is(pars.IsRaisePossible, action.IsRaisePossible)
                && Is(pars.HadLimpOpp, street.Street == Poker.Streets.Preflop && !raisedBefore)
                && Is(pars.PostedStraddle, actor.PostedStraddle) && Is(pars.NotPostedStraddle, !actor.PostedStraddle)
                && In(pars.PotBeforeActionRange, action.EffPotBeforeAction / hand.BBAmount)
                && In(pars.StacksizeInBBRange, actor.InitialStacksize / hand.BBAmount) && In(pars.StacksizeInMRange, actor.InitialStacksize / hand.M)
                && In(pars.EffStacksizeInBBRange, action.EffStacksizeInBB) && In(pars.EffStacksizeInMRange, action.EffStacksizeInM)
                && In(pars.EffStacksizeToPrevActionRange, action.EffStacksizeToPrevAction)
                && In(pars.EffStacksizeToPotRange, action.EffPotBeforeAction > 0 ? action.EffStacksize / action.EffPotBeforeAction : 0)
                && In(pars.PlayersLeftInHandRange, street.Players.Count(x => before.All(b => b.Nickname != x.Nickname || b.Type != ActionTypes.Fold)));
        }

        private bool HitsHandOptions(Hand hand, PlayerInHand player)
        {
            var options = new HandOptionsParametersOverlayHelper(HandOptions).Build();
            // The hero may be null; On is then false, so hero options require false.
            var hero = hand.HeroPlayerByConfig;
            bool Is(bool? par, bool value) => par == null || par == value;
            bool On(PlayerInHand x, Positions position) => x != null && x.Position.Intersect(position);
            var sb = hand.Players.FirstOrDefault(x => x.Position == Positions.SB);
            var bb = hand.Players.FirstOrDefault(x => x.Position == Positions.BB);
            var straddler = hand.Players.FirstOrDefault(x => x.PostedStraddle);
            // A blind seat with nobody on it counts as reg for IsRegsOnBlinds. PlayersPosition
            // tests the given player, not the hero.
            return (options.BigBlindRange == null || options.BigBlindRange.Contains(hand.BBAmount, 1e-6))
                && (options.PlayersInHandRange == null || options.PlayersInHandRange.Contains(hand.Players.Count))
                && (options.AnteRange == null || options.AnteRange.Contains(hand.Ante, 1e-6))
                && Is(options.HeroOnBB, On(hero, Positions.BB)) && Is(options.HeroOnSB, On(hero, Positions.SB))
                && Is(options.HeroOnSbOrBB, On(hero, Positions.SB | Positions.BB)) && Is(options.IsHeroOnStraddle, hero != null && hero.PostedStraddle)
                && Is(options.IsZoom, hand.IsZoom)
                && Is(options.IsFishOnBB, bb != null && !bb.IsReg) && Is(options.IsFishOnSB, sb != null && !sb.IsReg)
                && Is(options.IsFishOnSBorBB, bb != null && !bb.IsReg || sb != null && !sb.IsReg)
                && Is(options.IsRegsOnBlinds, (bb == null || bb.IsReg) && (sb == null || sb.IsReg))
                && Is(options.IsSomebodyPostedBlindsOutOfQueue, hand.Players.Any(x => x.PostedBigBlindOutOfQueue || x.PostedSmallBlindOutOfQueue))
                && Is(options.HasStraddle, hand.HasStraddle) && Is(options.HasNoStraddle, !hand.HasStraddle)
                && Is(options.IsFishOnStraddle, straddler != null && !straddler.IsReg) && Is(options.IsRegOnStraddle, straddler != null && straddler.IsReg)
                && (options.PlayersPosition == null || player.Position.Intersect(options.PlayersPosition.Value));
        }

        private bool HitsBoardGroups(Hand hand)
        {
            // With no board groups chosen, every hand passes.
            if (BoardGroupsIds.Count == 0)
                return true;
            // A hand without a board is tested against an empty board.
            var mask = new HandHsMask { FlopBoardMask = BoardToMaskConverter.GetFlopMask(hand.Board ?? new Board(string.Empty)) };
            // Passes when any chosen group matches the flop.
            return ConfigBoardGroups.I.BoardGroups.Any(x => BoardGroupsIds.Contains(x.Id) && HandStrengthAnalyzer.CompareBoard(new HandStrengthCardCell { FlopBoardMask = x.FlopMask }, mask));
        }

        private CaseOpp CheckHandStrength(Hand hand, PlayerInHand player)
        {
            var strength = HandStregth ?? new HandStrengthFilter();
            var result = new CaseOpp { Case = true, Opp = true };
            if (!strength.IsFullPreflopRange && strength.PreflopRange != null)
                result.Opp = result.Case = player.IsCardsKnown && strength.PreflopRange[player.PocketCards.GetPreflopCellNmb()];
            var proxy = new HandStrengthProxy(strength.Card);
            // With no card expression, or after failing the preflop range, the result stands as it
            // is.
            if (!result.Opp || proxy.Exression == string.Empty)
                return result;
            var board = hand.Board ?? new Board(string.Empty);
            // Value 0 when the cards are unknown or the board has no cards for that street.
            HandValues Value(Streets street) => player.IsCardsKnown && !board.IsEmptyOnStreet(street) ? HandValueEvaluator.GetHandValueMask(player.PocketCards.ListCards, board, street) : 0;
            return HandStrengthAnalyzer.Compare(proxy, new HandHsMask
            {
                FlopBoardMask = BoardToMaskConverter.GetFlopMask(board),
                TurnBoardMask = BoardToMaskConverter.GetTurnMask(board),
                RiverBoardMask = BoardToMaskConverter.GetRiverMask(board),
                FlopHandValueMask = Value(Poker.Streets.Flop),
                TurnHandValueMask = Value(Poker.Streets.Turn),
                RiverHandValueMask = Value(Poker.Streets.River)
            });
        }
    }
}
