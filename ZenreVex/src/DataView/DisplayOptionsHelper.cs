/*
 * Decides whether a HUD display option applies to a player, in two stages. HitsOnHandStart and
 * HitsInitialOptions test facts fixed when a hand starts: player counts, blinds, positions, stack
 * sizes in BB and M, room and straddle. HitsInitialOptionsBasedOnPreviousHand runs a similar test
 * on each player's estimated seat and stack for the next hand. HitsDynamicOptions then tests data
 * that changes during the hand, such as which other display filters have hit, preflop actions, the
 * current street and remaining players. HitsOpportunities, shared by both static checks, compares
 * a filter's opportunity count against the configured range, and each method returns false at the
 * first failed condition.
 */
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Hand-start test. Options that depend on other display filters having hit are rejected
        /// here, because they can only be judged in HitsDynamicOptions against the filters a player
        /// has already hit. The rest must pass HitsInitialOptions, CanHitOnHandStart and the
        /// players-left range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand,
            PlayerInHand player,
            PlayerInHand hero,
            DisplayOptions displayOptions,
            int playerHandsCount,
            bool playerIsFish,
            GameTypeStatData gameTypeStatData,
            int contextFilterId)
        {
            if (displayOptions.FiltersToHit.Count != 0)
                return false;

            if (!HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId))
                return false;

            if (!displayOptions.CanHitOnHandStart())
                return false;

            // PlayersLeftRange is checked here against the hand's count at start;
            // HitsDynamicOptions checks the same range again against the live count.
            return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);
        }

        /// <summary>
        /// Static per-hand test of one player against one option set. Positions are bit flags: a
        /// position mask passes when it shares at least one bit with the player's position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand,
            PlayerInHand player,
            PlayerInHand hero,
            DisplayOptions displayOptions,
            int playerHandsCount,
            bool playerIsFish,
            GameTypeStatData gameTypeStatData,
            int contextFilterId)
        {
            if (displayOptions.IsIgnored
                || !displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount)
                || !displayOptions.BBRange.Contains(hand.BBAmount)
                || ((int)displayOptions.Position & (int)player.Position) <= 0
                || (((hero != null && !hero.IsSittingOut)
                        || displayOptions.HerosPosition != (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
                            | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                    && (hero == null || ((int)displayOptions.HerosPosition & (int)hero.Position) <= 0))
                || !displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM)
                || !displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB)
                || !displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM)
                || !displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB)
                || !displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB)
                || !displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM)
                || !displayOptions.HandsRange.Contains(playerHandsCount))
                return false;

            // Position relative to the hero needs a hero; IsInPosition receives the active player
            // count and straddle flag along with both positions.
            if (displayOptions.IsInPositionToHero
                && (hero == null || !Poker.PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount, hand.HasStraddle)))
                return false;

            if (displayOptions.IsOutOfPositionToHero)
            {
                if (hero == null)
                    return false;

                if (Poker.PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
                    return false;
            }

            // IsReg and IsFish each restrict the option to one player type, so setting both
            // rejects every player.
            if ((displayOptions.IsReg && playerIsFish) || (displayOptions.IsFish && !playerIsFish))
                return false;

            // With a hero, the hero's BB stack must lie in the range; without one, only an
            // unbounded zero-to-infinity range passes. The M check below follows the same pattern.
            if ((hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB))
                && (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf))
                return false;

            if ((hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM))
                && (hero != null || !displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf))
                return false;

            // The in-position and out-of-position preflop options call ActsLastPreflop with player
            // and hero in opposite order, and both need a hero.
            if (displayOptions.IsInPositionToHeroPreflop && (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, player, hero)))
                return false;

            if (displayOptions.IsOutOfPositionToHeroPreflop && (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, hero, player)))
                return false;

            if ((displayOptions.IsZoom && !hand.IsZoom)
                || (displayOptions.IsPacific && hand.Room != Rooms.Pacific)
                || !displayOptions.Ante.Contains(hand.Ante))
                return false;

            // Effective stack versus the hero is the smaller of the two initial stacks, e.g.
            // player 80 BB and hero 35 BB gives 35; a bounded range with no hero fails. A null
            // IncludingRooms list allows any room.
            if (!HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId)
                || (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                    && (hero == null
                        || !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB))))
                || (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                    && (hero == null
                        || !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM))))
                || !displayOptions.Chipsum.Contains(hand.Chipsum)
                || (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)))
                return false;

            if (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room))
                return false;

            if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
                return false;

            // A bounded first-action stack range only matches a player who is first to act in the
            // hand, and IsEffStackOnFirstActionInBB chooses whether the BB or M effective stack is
            // compared.
            if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf)
            {
                if (!player.IsFirstToActInHand
                    || !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))
                    return false;
            }

            // Each straddle option adds one requirement; contradicting pairs, such as
            // HandHasStraddle with HandHasNotStraddle or PlayerPostedStraddle with
            // PlayerNotPostedStraddle, let no hand pass.
            if (displayOptions.PlayerPostedStraddle && !player.PostedStraddle)
                return false;

            // HeroPostedStraddle needs a straddle poster who is the hero.
            if (displayOptions.HeroPostedStraddle && (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero))
                return false;

            if (displayOptions.HandHasStraddle && !hand.HasStraddle)
                return false;

            if (displayOptions.HandHasNotStraddle && hand.HasStraddle)
                return false;

            if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle)
                return false;

            if (displayOptions.HeroPostedStraddle && hand.PlayerOnStraddle != null)
                return hand.PlayerOnStraddle.IsHero;

            return true;
        }

        /// <summary>
        /// Counterpart of HitsInitialOptions for a hand not yet dealt: positions, stacks and the
        /// active player count are the estimates each player carries for the next hand. Stack sizes
        /// come from dividing the estimated stack by this hand's BB amount or M and passing the
        /// result through RoundDeviation. As in HitsOnHandStart, CanHitOnHandStart is required and
        /// FiltersToHit must be empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand,
            PlayerInHand player,
            PlayerInHand hero,
            DisplayOptions displayOptions,
            int handsCount,
            bool playerIsFish,
            GameTypeStatData gameTypeStatData,
            int contextFilterId)
        {
            if (!displayOptions.CanHitOnHandStart())
                return false;

            if (displayOptions.IsIgnored
                || displayOptions.FiltersToHit.Count > 0
                || !displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount)
                || !displayOptions.BBRange.Contains(hand.BBAmount)
                || ((int)displayOptions.Position & (int)player.EstimatedPositionInNextHand) <= 0
                || ((hero != null || displayOptions.HerosPosition != (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
                        | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                    && (hero == null || ((int)displayOptions.HerosPosition & (int)hero.EstimatedPositionInNextHand) <= 0))
                || !displayOptions.InitialStacksizeInMRange.Contains((player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())
                || !displayOptions.InitialStacksizeInBBRange.Contains((player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())
            )
                return false;

            if (!displayOptions.EffInitialStacksizeInBBRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                || !displayOptions.EffInitialStacksizeInMRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation()))
                return false;

            // Effective stack versus the hero uses the smaller of the two estimated stacks,
            // converted like the others; a bounded range with no hero fails, as do the bounded
            // hero stack ranges below.
            if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                && (hero == null
                    || !displayOptions.EffInitialStackVsHeroInBB.Contains(((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount)
                        .RoundDeviation()))))
                return false;

            if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                && (hero == null
                    || !displayOptions.EffInitialStackVsHeroInM.Contains(((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M)
                        .RoundDeviation()))))
                return false;

            if (!displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf
                && (hero == null
                    || !displayOptions.HerosInitialStacksizeInBBRange.Contains(((hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()))))
                return false;

            if (!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf
                && (hero == null
                    || !displayOptions.HerosInitialStacksizeInMRange.Contains(((hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()))))
                return false;

            if (!displayOptions.HandsRange.Contains(handsCount))
                return false;

            // Postflop position uses the estimated positions and the estimated active player count
            // for the next hand.
            if (displayOptions.IsInPositionToHero
                && (hero == null
                    || !Poker.PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)))
                return false;

            if (displayOptions.IsOutOfPositionToHero
                && (hero == null
                    || Poker.PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand,
                        hand.HasStraddle))
            )
                return false;

            if ((displayOptions.IsReg && playerIsFish) || (displayOptions.IsFish && !playerIsFish))
                return false;

            // Preflop position here compares the estimated Positions values directly: in position
            // needs the player's value below the hero's, out of position needs it above, and equal
            // values fail both.
            if (displayOptions.IsInPositionToHeroPreflop
                && (hero == null
                    || player.EstimatedPositionInNextHand >= hero.EstimatedPositionInNextHand))
                return false;

            if (displayOptions.IsOutOfPositionToHeroPreflop
                && (hero == null
                    || player.EstimatedPositionInNextHand <= hero.EstimatedPositionInNextHand))
                return false;

            if (displayOptions.IsZoom && !hand.IsZoom)
                return false;

            if (displayOptions.IsPacific && hand.Room != Rooms.Pacific)
                return false;

            // Ante, opportunities, chip sum and room lists are applied as in HitsInitialOptions.
            if ((!displayOptions.Ante.Contains(hand.Ante))
                || (!HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId))
                || (!displayOptions.Chipsum.Contains(hand.Chipsum))
                || (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)))
                return false;

            if (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room))
                return false;

            if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
                return false;

            return displayOptions.CanHitOnHandStart();
        }

        /// <summary>
        /// Live test run while a hand is in progress. A null option set applies everywhere, while a
        /// null data object fails any option that is not ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options,
            PlayerDynamicDisplayData data)
        {
            if (options == null)
                return true;

            if (options.IsIgnored)
                return false;

            if (data == null)
                return false;

            // FiltersToHit holds ids of other display filters; IsIncludingFiltersOR chooses any-of
            // versus all-of matching against the ids this player has already hit.
            if (options.FiltersToHit.Count > 0)
            {
                if (options.IsIncludingFiltersOR)
                {
                    //наличие фильтра
                    if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
                else
                {
                    //наличие фильтра
                    if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
            }

            // Excluding filters reject the player: with ids {3, 5} and only 3 hit, OR mode rejects
            // because one matched, while AND mode passes because 5 did not.
            if (options.ExcludingFilters.Count > 0)
            {
                if (options.IsExcludingFiltersOR)
                {
                    //наличие фильтра
                    if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
                else
                {
                    //наличие фильтра
                    if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
            }

            // Folded players are hidden when either this option or the global HUD setting asks for
            // it.
            if ((options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded)
                return false;

            if (options.IsPlayerDid3bet && !data.Did3betPreflop)
                return false;

            if (options.IsPlayerDidCall3bet && !data.Called3betPreflop)
                return false;

            if (options.IsPlayerDidCallOpenRaise && !data.CalledOpenRaisePreflop)
                return false;

            if (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop)
                return false;

            if (options.IsHuOnFlop && !data.IsHeadsUpOnFlop)
                return false;

            // Each of the four streets is hidden when its ShowOn flag is off.
            if (!options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop || !options.ShowOnFlop && data.CurrentStreet == Streets.Flop)
                return false;

            if (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn)
                return false;

            if (!options.ShowOnRiver && data.CurrentStreet == Streets.River)
                return false;

            // The 2-to-10 range counts as no restriction and skips the live players-left check.
            if (!options.PlayersLeftRange.IsFrom2To10 && !options.PlayersLeftRange.Contains(data.PlayersLeftCount))
                return false;

            // With a bounded first-action stack range, a player with no BB value recorded fails;
            // the BB/M flag picks which value is compared.
            if (!options.EffStackOnFirstActionRange.IsZeroToInf)
            {
                if (!data.EffStackOnFirstActionInBB.HasValue
                    || !options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value))
                    return false;
            }

            // The VPIP-based effective stack range works the same way and decides the final
            // result; an unbounded range passes.
            if (options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
                return true;

            if (!data.EffStackOnFirstActionAmongVpipedInBB.HasValue)
                return false;

            return options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ? data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value);
        }

        /// <summary>
        /// Extension that checks how many opportunities a stat filter recorded. The option's own
        /// filter id is used, falling back to the context filter id when it is 0; with both ids 0,
        /// or an unbounded range, it passes. Without stat data the count is taken as 0, so a range
        /// of 10 to infinity fails. E.g. OpportuniesFilterId 0 with contextFilterId 7 reads
        /// GetOpportunities(7).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0)
                return true;

            if (displayOptions.Opportunities.IsZeroToInf)
                return true;

            if (gameTypeStatData == null)
                return displayOptions.Opportunities.Contains(0);

            return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId));
        }
    }
}
