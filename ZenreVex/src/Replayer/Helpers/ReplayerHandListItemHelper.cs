/*
 * Turns parsed hands into replayer list rows. Each row gets the hand's final pot and showdown
 * flag, and gets hero fields only when a player named heroname is found in that hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        public static IEnumerable<ReplayerHandListItem> Convert(IEnumerable<Hand> hands, string heroname)
        {
            // Select is deferred, so each enumeration of the result builds new items; a hand
            // missing the hero still yields a row with default hero fields.
            return hands.Select(x => Convert(x, heroname));
        }

        public static ReplayerHandListItem Convert(Hand hand, string heroname)
        {
            var item = new ReplayerHandListItem
            {
                Hand = hand,
                FinalPot = hand.FinalPotSize,
                HasShowdown = hand.HasShowDown
            };

            var player = hand.FindPlayer(heroname);
            if (player != null)
            {
                item.HeroDidVpip = player.DidVpip;

                // HeroAmountWon keeps its default unless DidVpip is true, so a hand where the hero
                // had DidVpip false shows no win or loss.
                if (player.DidVpip)
                {
                    item.HeroAmountWon = player.AmountWonInHand;
                }
            }

            return item;
        }
    }
}
