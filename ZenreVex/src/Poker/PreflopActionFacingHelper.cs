using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Lists the preflop situations a report filter offers: every one except Other.
    /// </summary>
    public static class PreflopActionFacingHelper
    {
        public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            EnumHelper.GetValues<PreflopActionFacing>().NotEqual(PreflopActionFacing.Other).ToList();
    }
}
