/*
 * Gives the fraction of a tournament prize pool paid to a finishing place. GetPrizePercentage
 * handles heads-up and double-or-nothing tables by formula. Otherwise it looks up a fixed payout
 * table keyed by room, then by table size and place, and any combination it cannot find pays 0.
 * The table is static and only read after initialization, so every call shares it.
 */
using Common;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Use this class to get prizes %%
    /// </summary>
    public class TournamentStructureProvider
    {
        /// <summary>
        /// One payout row: the fraction of the pool paid to Place at a table of TableSize seats.
        /// The fields are readonly, so rows cannot change once the table is built.
        /// </summary>
        private class PrizePercentageForOrder
        {
            public readonly int TableSize;
            public readonly int Place;
            public readonly double PrizePercentage;

            public PrizePercentageForOrder(int tableSize, int place, double prizePercentage)
            {
                TableSize = tableSize;
                Place = place;
                PrizePercentage = prizePercentage;
            }
        }

        /// <summary>
        /// For each room, the rows for one table size add up to 1; for example, PokerStars at 9
        /// seats pays 0.5, 0.3 and 0.2 to places 1 to 3. Order within a list does not matter,
        /// because each room has at most one row per table size and place.
        /// </summary>
        private static Dictionary<Rooms, List<PrizePercentageForOrder>> data = new Dictionary<Rooms, List<PrizePercentageForOrder>>()
        {
            {
                Rooms.PokerStars,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(6, 2, 0.35),
                    new PrizePercentageForOrder(6, 1, 0.65),
                    new PrizePercentageForOrder(9, 1, 0.5),
                    new PrizePercentageForOrder(9, 2, 0.3),
                    new PrizePercentageForOrder(9, 3, 0.2)
                }
            },
            {
                Rooms.PartyPoker,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(6, 2, 0.4),
                    new PrizePercentageForOrder(6, 1, 0.6),
                    new PrizePercentageForOrder(10, 1, 0.5),
                    new PrizePercentageForOrder(10, 2, 0.3),
                    new PrizePercentageForOrder(10, 3, 0.2)
                }
            },
            {
                Rooms.Pacific,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(9, 1, 0.5),
                    new PrizePercentageForOrder(9, 2, 0.3),
                    new PrizePercentageForOrder(9, 3, 0.2),
                    new PrizePercentageForOrder(10, 1, 0.5),
                    new PrizePercentageForOrder(10, 2, 0.3),
                    new PrizePercentageForOrder(10, 3, 0.2)
                }
            },
            {
                Rooms.IPoker,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(6, 2, 0.3),
                    new PrizePercentageForOrder(6, 1, 0.7),
                    new PrizePercentageForOrder(9, 1, 0.5),
                    new PrizePercentageForOrder(9, 2, 0.3),
                    new PrizePercentageForOrder(9, 3, 0.2)
                }
            },
            {
                Rooms.WinningPokerNetwork,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(6, 2, 0.35),
                    new PrizePercentageForOrder(6, 1, 0.65),
                    new PrizePercentageForOrder(9, 1, 0.5),
                    new PrizePercentageForOrder(9, 2, 0.3),
                    new PrizePercentageForOrder(9, 3, 0.2)
                }
            },
            {
                Rooms.Winamax,
                new List<PrizePercentageForOrder>()
                {
                    new PrizePercentageForOrder(3, 1, 1),
                    new PrizePercentageForOrder(5, 2, 0.35),
                    new PrizePercentageForOrder(5, 1, 0.65),
                    new PrizePercentageForOrder(6, 2, 0.35),
                    new PrizePercentageForOrder(6, 1, 0.65),
                    new PrizePercentageForOrder(10, 1, 0.5),
                    new PrizePercentageForOrder(10, 2, 0.3),
                    new PrizePercentageForOrder(10, 3, 0.2),
                    new PrizePercentageForOrder(9, 1, 0.5),
                    new PrizePercentageForOrder(9, 2, 0.3),
                    new PrizePercentageForOrder(9, 3, 0.2)
                }
            }
        };

        /// <summary>
        /// This method 100% always return value between 0 and 1
        /// </summary>
        /// <param name="room">Room</param>
        /// <param name="info">Tournament info</param>
        /// <param name="place">place in tournament</param>
        /// <returns></returns>
        public static double GetPrizePercentage(Rooms room, TournamentInfo info, int place)
        {
            // Heads-up tables bypass the payout table: the winner takes the whole pool and any
            // other place gets 0.
            if (info.TableSize == 2)
            {
                return place == 1 ? 1 : 0;
            }

            // Double or nothing pays the top half of the field equally, and TableSize / 2 is
            // integer division.
            if (info.IsDoubleOrNothing)
            {
                // Example: TableSize 10 pays places 1 to 5 and returns 0 for place 6 onward.
                if (place > info.TableSize / 2)
                {
                    return 0;
                }
                // Writing 2.0 keeps the division in floating point, where 2 / 10 would give 0. For
                // a 10-seat table each paid place gets 0.2, so the five paid places total 1.
                return 2.0 / info.TableSize;
            }

            // Takes the room's list and the first row matching both table size and place. The
            // null-conditional operators pass a null through when the room lookup gives null or no
            // row matches. Example: PartyPoker, 6 seats, place 2 gives 0.4, while place 3 gives
            // null.
            var prizePercent = data.GetValue(room)?.FirstOrDefault(x => x.TableSize == info.TableSize && x.Place == place)?.PrizePercentage;
            if (prizePercent == null)
            {
                // An unknown room, table size or place is treated as unpaid.
                return 0;
            }

            // prizePercent is non-null here, so GetValueOrDefault returns the stored fraction.
            return prizePercent.GetValueOrDefault();
        }
    }
}
