using System;
using System.Linq;
using System.Windows;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Where a HUD element goes on a table: its seat's default place plus the shift the user saved
	/// for it, both as fractions of the table's client area.
	/// </summary>
	public static class HudDeltaHelper
	{
		/// <summary>
		/// The element's top-left point in the prescaled HUD area, whose client area of
		/// prescaledClientAreaSize starts at (gapX, gapY).
		/// </summary>
		public static Point GetPosition(HudDeltaParams pars, Size prescaledClientAreaSize, double gapX, double gapY)
		{
			var delta = GetDefaultDelta(pars);
			var deltas = ConfigHudDeltas.I.Deltas;
			lock (deltas)
			{
				var userDelta = deltas.FirstOrDefault(x => x.Hits(pars));
				if (userDelta != null)
					delta.Offset(userDelta.Delta.X, userDelta.Delta.Y);
			}
			return new Point(gapX + delta.X * prescaledClientAreaSize.Width, gapY + delta.Y * prescaledClientAreaSize.Height);
		}

		/// <summary>
		/// Seats lie clockwise on an ellipse from the top, shown cards nearer the centre; seat 0 is
		/// the board in the centre or, without shown cards, the table's top-left corner.
		/// </summary>
		private static Point GetDefaultDelta(HudDeltaParams pars)
		{
			if (pars.SeatNmb <= 0 || pars.TableSize <= 0)
				return pars.IsShownCards ? new Point(0.42, 0.38) : new Point(0.01, 0.01);

			double angle = Math.PI * (2.0 * (pars.SeatNmb - 1) / pars.TableSize - 0.5);
			double radius = pars.IsShownCards ? 0.25 : 0.4;
			return new Point(0.44 + radius * Math.Cos(angle), 0.44 + radius * Math.Sin(angle));
		}
	}
}
