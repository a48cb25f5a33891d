/*
 * Maps each supported RequiredStats value to a StatBuilder chain. Every case describes a villain
 * who raises as the first non-fold action from BTN, followed by the player folding, calling or
 * raising from BB or SB. Any other value throws, so adding a new RequiredStats member needs a
 * matching case here.
 */
using System;

namespace ZenreVex.Model
{
    public class RequiredStatsBuilder
    {
        public static StatBuilder Build(RequiredStats stat)
        {
            switch (stat)
            {
                case RequiredStats.FoldToStealBBvsBTN:
                    // The six cases differ only in the player's response (Folds, Calls or Raises)
                    // and in the final FromBB or FromSB step.
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromBB;

                case RequiredStats.FoldToStealSBvsBTN:
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromSB;

                case RequiredStats.CallToStealBBvsBTN:
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromBB;

                case RequiredStats.CallToStealSBvsBTN:
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromSB;

                case RequiredStats.RaiseToStealBBvsBTN:
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromBB;

                case RequiredStats.RaiseToStealSBvsBTN:
                    return StatBuilder.Create(null).VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromSB;

                // The exception message includes the enum value, which shows which stat is missing
                // a case.
                default:
                    throw new NotImplementedException($"Building required stat {stat} is not implemented");
            }
        }
    }
}
