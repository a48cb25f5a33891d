/*
 * Stores a point offset for one HUD element together with the key it applies to: room, game type,
 * table size, seat, element guid, replayer flag and shown-cards flag. HudDeltaParams carries the
 * same key for a lookup, and Hits decides whether a stored offset matches it.
 */
using System;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class HudUserDelta
	{
		public Rooms Room;

		public GameType GameType;

		public int TableSize;

		public int SeatNmb;

		public Point Delta;

		public Guid ElementGuid;

		public bool IsReplayer;

		public bool IsShownCards;

		public bool Hits(HudDeltaParams pars)
		{
			var hits = Room == pars.Room && TableSize == pars.TableSize 
				&& GameType.Equals(pars.GameType) && SeatNmb == pars.SeatNmb
				&& ElementGuid.Equals(pars.ElementGuid) &&
				pars.IsShownCards == IsShownCards;
			// With synchronisation on, only offsets saved outside the replayer match, whatever
			// pars.IsReplayer holds; otherwise the replayer flags must be equal.
			if (ConfigReplayer.I.SynscronizeHUDWithRealGame)
			{
				return hits && !IsReplayer;
			}
			return hits && IsReplayer == pars.IsReplayer;
		}
	}

	public struct HudDeltaParams
	{
		public Rooms Room;

		public int TableSize;

		public GameType GameType;

		public int SeatNmb;

		public Guid ElementGuid;

		public bool IsReplayer;

		public bool IsShownCards;

		public HudDeltaParams(Rooms room, int tableSize, GameType gameType, int seatNmb, Guid elementGuid, bool isReplayer, bool isShownCards = false) 
		{
			Room = room;
			TableSize = tableSize;
			GameType = gameType;
			SeatNmb = seatNmb;
			ElementGuid = elementGuid;
			IsReplayer = isReplayer;
			IsShownCards = isShownCards;
		}

		/// <summary>
		/// Compares the same six fields as Hits, leaving out IsReplayer.
		/// </summary>
		public bool EqualsIgnoringIsReplayer(HudDeltaParams other)
		{
			return Room == other.Room &&
				TableSize == other.TableSize &&
				GameType == other.GameType &&
				SeatNmb == other.SeatNmb &&
				ElementGuid == other.ElementGuid &&
				IsShownCards == other.IsShownCards;
		}
	}
}
