/*
 * Holds one opponent's showdown data, namely seat, pocket cards, all-in win chance and nickname,
 * copied by FromPlayer from a PlayerInHand, which throws on a null player.
 */
using System;

using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

using JetBrains.Annotations;


namespace ZenreVex.Hud.Entities
{
	public class ShowdownSeatHudInfo
	{
		/// <summary>
		/// Player seat number
		/// </summary>
		public int SeatNmb { get; set; }

		public PocketCards Cards { get; set; }

        /// <summary>
        /// All in allEquity (0..1 range)
        /// </summary>
        [CanBeNull]
        public double? AllinEquity { get; set; }

        /// <summary>
        /// Player name
        /// </summary>
        public string Nickname { get; private set; }

        public static ShowdownSeatHudInfo FromPlayer(PlayerInHand player)
		{
			if (player == null)
				throw new ArgumentNullException(nameof(player));

            // AllinEquity takes WinAllInChance as is, with no scaling or check against the
            // documented 0..1 range.
            return new ShowdownSeatHudInfo() { SeatNmb = player.SeatNmb, Cards = player.PocketCards, AllinEquity = player.WinAllInChance, Nickname = player.Nickname };
		}
	}
}
