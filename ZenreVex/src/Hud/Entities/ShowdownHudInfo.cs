/*
 * Collects what the showdown HUD shows for one hand: the board string, the hand itself, and one
 * seat entry for each non-hero player whose pocket cards are known. FromHand throws on a null hand
 * and returns null when no such player exists, so callers get either a result with at least one
 * seat or nothing.
 */
using System.Collections.Generic;
using System.Linq;

using Common;

using ZenreVex.ParseAndProcess;

using JetBrains.Annotations;


namespace ZenreVex.Hud.Entities
{
    public class ShowdownHudInfo
    {
        /// <summary>
        /// All in infos for players with cards on showdown
        /// </summary>
        public List<ShowdownSeatHudInfo> SeatInfos { get; set; }

        /// <summary>
        /// Board
        /// </summary>
        public string Board { get; set; }

        public Hand Hand { get; private set; }

        [CanBeNull]
        public static ShowdownHudInfo FromHand(Hand hand)
        {
            if (hand == null)
                throw new System.ArgumentNullException(nameof(hand));

            // Board stays null when the hand has no board.
            ShowdownHudInfo allInInfo = new ShowdownHudInfo()
            {
                Board = hand.Board?.BoardStr,
                SeatInfos = hand.Players
                    .Where(x => x.IsHero == false && x.PocketCards != null)
                    .Select(x => ShowdownSeatHudInfo.FromPlayer(x))
                    .ToList(),
                Hand = hand,
            };

            //There must be at least one player
            if (allInInfo.SeatInfos.Count == 0)
                return null;

            return allInInfo;
        }
    }
}
