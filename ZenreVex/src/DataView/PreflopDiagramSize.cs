using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A size a preflop diagram can be drawn in: its edge in pixels, corner rounding and whether rank
	/// markers are drawn beside the grid.
	/// </summary>
	public class PreflopDiagramSize
	{
		public int Id;
		public double Edge;
		public double CornerRadius;
		public bool ShowCardMarkers;
	}

	/// <summary>
	/// The sizes a preflop diagram can be created in, by id.
	/// </summary>
	public static class PreflopDiagramAllowedSizes
	{
		public static readonly List<PreflopDiagramSize> Sizes = new List<PreflopDiagramSize>
		{
			new PreflopDiagramSize { Id = 0, Edge = 130 },
			new PreflopDiagramSize { Id = 1, Edge = 195, CornerRadius = 4 },
			new PreflopDiagramSize { Id = 2, Edge = 260, CornerRadius = 4, ShowCardMarkers = true },
		};

		/// <summary>
		/// An unknown id gives the smallest size.
		/// </summary>
		public static PreflopDiagramSize GetPreflopDiagramSize(int id)
		{
			return Sizes.FirstOrDefault(x => x.Id == id) ?? Sizes[0];
		}
	}
}
