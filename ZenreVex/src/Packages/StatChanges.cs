/*
 * Adjusts a Filter with optional settings. Positions go into its hand options and preflop actions,
 * then a custom callback runs, and then the filter's name is rebuilt through PackageNameHelper for
 * positions, bet sizing and an extra parameter. An explicit Name replaces the built name at the
 * end. The steps run in a fixed order, and each name step works on the name the step before it
 * produced.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Packages
{
    public class StatChanges
    {
        public Positions? PlayerPositions;
        public Positions? VillainPositions;
        public Range PlayerStackRange;
        public Range VillainStackRange;
        public Range PlayerEffectiveStackRange;
        public Range VillainEffectiveStackRange;
        public Action<Filter> ActionOnFilter;
        public double? BetSizingLeft;
        public double? BetSizingRight;
        public string Parameter;
        public string Name;
        

        public void ApplyToFilter(Filter filter)
        {
            //To work with network module it's easier to keep positions in filter.HandOption parameters rather than in it's name
            if (PlayerPositions.HasValue)
            {
                filter.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)PlayerPositions.Value);
                // Every preflop player action is widened to the full position mask, so those
                // actions no longer limit position. The chosen player position is kept only in the
                // hand option.
                filter.GetAllPlayerActions(Streets.Preflop).ForEach(x => x.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);
            }

            if (VillainPositions.HasValue)
            {
                filter.GetAllActions(Streets.Preflop).Where(x => x.IsVillainsAction).ForEach(a => a.Positions = VillainPositions.Value);
                filter.GetFirstActions(x => x.IsVillainsAction, Streets.Preflop).ForEach(a => a.Positions = VillainPositions.Value);
            }

            // The naming helper depends on which positions are set: both use
            // SetPositionsVsPositions, player only uses SetPositions, and villain only uses
            // SetVsPositions.
            if (PlayerPositions.HasValue)
            {
                if (!VillainPositions.HasValue)
                {
                    filter.Name = PackageNameHelper.SetPositions(PlayerPositions.Value, filter.Name);
                }
                else
                {
                    filter.Name = PackageNameHelper.SetPositionsVsPositions(PlayerPositions.Value, VillainPositions.Value, filter.Name);
                }
            }
            else if(VillainPositions.HasValue)
            {
                filter.Name = PackageNameHelper.SetVsPositions(VillainPositions.Value, filter.Name);
            }

            // The callback runs after the position edits, so it sees them. Later name steps build
            // on any name it sets.
            ActionOnFilter?.Invoke(filter);

            // A missing bound is left open. For example, only BetSizingRight = 3 gives a range
            // from 0 to 3.
            if (BetSizingLeft.HasValue || BetSizingRight.HasValue)
                filter.Name = PackageNameHelper.SetBetSizingInBB(
                    BetSizingLeft ?? 0d,
                    BetSizingRight ?? double.PositiveInfinity,
                    filter.Name);

            if (Parameter != null)
            {
                filter.Name = PackageNameHelper.AddParameter(filter.Name, Parameter);
            }

            if (Name != null)
            {
                // This replaces the name built by every earlier step.
                filter.Name = Name;
            }
        }
    }
}
