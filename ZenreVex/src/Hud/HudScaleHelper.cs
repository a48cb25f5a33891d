using System;
using System.Windows;
using ZenreVex.Config;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Lays a HUD out at a fixed design size and scales it to the table: the HUD window covers the
	/// table's client area widened by the configured gaps.
	/// </summary>
	public static class HudScaleHelper
	{
		public const double DesignWidth = 800;
		public const double DesignHeight = 560;

		public static HudTableArea GetHudTableArea(Rect clientArea)
		{
			var config = ConfigHudGeneral.I;
			double scaleX = 1, scaleY = 1;
			if (config.EnableHudScaling)
			{
				scaleX = Math.Max(config.MinHudScaleRatio, clientArea.Width / DesignWidth);
				scaleY = Math.Max(config.MinHudScaleRatio, clientArea.Height / DesignHeight);
			}
			return new HudTableArea(clientArea, config.HudAreaGapX, config.HudAreaGapY, scaleX, scaleY);
		}
	}

	/// <summary>
	/// A table's HUD window area (in screen DPI units) and the same area before scaling, in which the
	/// HUD's elements are placed.
	/// </summary>
	public class HudTableArea
	{
		public readonly double ScaleX;
		public readonly double ScaleY;
		public readonly double PrescaledGapX;
		public readonly double PrescaledGapY;
		public readonly Rect PrescaledClientArea;

		public HudTableArea(Rect clientArea, double prescaledGapX, double prescaledGapY, double scaleX, double scaleY)
		{
			ScaleX = scaleX;
			ScaleY = scaleY;
			PrescaledGapX = prescaledGapX;
			PrescaledGapY = prescaledGapY;
			PrescaledClientArea = new Rect(prescaledGapX, prescaledGapY, clientArea.Width / scaleX, clientArea.Height / scaleY);
			Area = new Rect(clientArea.Left - ScaledGapX, clientArea.Top - ScaledGapY, clientArea.Width + 2 * ScaledGapX, clientArea.Height + 2 * ScaledGapY);
		}

		public Rect Area { get; }
		public double ScaledGapX => PrescaledGapX * ScaleX;
		public double ScaledGapY => PrescaledGapY * ScaleY;
		public Size PrescaledClientAreaSize => PrescaledClientArea.Size;
		public Size PrescaledArea => new Size(PrescaledClientArea.Width + 2 * PrescaledGapX, PrescaledClientArea.Height + 2 * PrescaledGapY);
	}
}
