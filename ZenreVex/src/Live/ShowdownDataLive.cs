/*
 * Builds showdown data for a hand from every player who is not the hero and whose pocket cards are
 * known, converting each player with ShowdownPlayerDataLive.FromPlayerInHand.
 */
using System.Linq;
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    using System.Collections.Generic;

    public class ShowdownDataLive
    {
        #region Fields

        public List<ShowdownPlayerDataLive> PlayersData;

        #endregion

        #region Public Methods and Operators

        public static ShowdownDataLive FromHand(Hand hand)
        {
            return new ShowdownDataLive
            {
                PlayersData = hand.Players.Where(x => !x.IsHero && x.PocketCards != null)
                                      .ToList(x => ShowdownPlayerDataLive.FromPlayerInHand(x))
            };
        }

        #endregion
    }
}
