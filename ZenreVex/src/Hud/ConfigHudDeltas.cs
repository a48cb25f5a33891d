using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Config;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The shifts the user gave HUD elements by dragging them, as fractions of the table's client
	/// area, one per element kind, seat and table.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
	{
		private static ConfigHudDeltas _instance;

		[ProtoMember(1)]
		public List<HudUserDelta> Deltas = new List<HudUserDelta>();

		static ConfigHudDeltas()
		{
			RuntimeTypeModel.Default.Add(typeof(Point), false).Add(nameof(Point.X), nameof(Point.Y));
			RuntimeTypeModel.Default.Add(typeof(HudUserDelta), false).Add(nameof(HudUserDelta.Room), nameof(HudUserDelta.GameType),
				nameof(HudUserDelta.TableSize), nameof(HudUserDelta.SeatNmb), nameof(HudUserDelta.Delta), nameof(HudUserDelta.ElementGuid),
				nameof(HudUserDelta.IsReplayer), nameof(HudUserDelta.IsShownCards));
		}

		/// <summary>
		/// Adds delta to the element's saved shift. With the replayer synchronised to real games, a
		/// replayer's move is saved as a real game's.
		/// </summary>
		public void ShiftDelta(HudDeltaParams pars, Point delta)
		{
			lock (Deltas)
			{
				var userDelta = Deltas.FirstOrDefault(x => x.Hits(pars));
				if (userDelta == null)
				{
					userDelta = new HudUserDelta { Room = pars.Room, GameType = pars.GameType, TableSize = pars.TableSize, SeatNmb = pars.SeatNmb, ElementGuid = pars.ElementGuid,
						IsReplayer = pars.IsReplayer && !ConfigReplayer.I.SynscronizeHUDWithRealGame, IsShownCards = pars.IsShownCards };
					Deltas.Add(userDelta);
				}
				userDelta.Delta = userDelta.Delta.Shift(delta.X, delta.Y);
			}
		}

		public static ConfigHudDeltas I => _instance ?? (_instance = new ConfigHudDeltas().Load());
	}
}
