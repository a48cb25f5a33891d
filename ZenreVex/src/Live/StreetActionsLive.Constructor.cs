using System.Collections.Generic;
using ZenreVex.Live.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public partial class StreetActionsLive
    {
        public StreetActionsLive(Streets street)
        {
            Street = street;
            // Starts empty, never null.
            Actions = new List<ActionDataLive>();
        }
    }
}
