using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Bet sizing of 2.0 (betSizing.cg, protobuf, and a filter's own bet sizing).
	/// </summary>
	[ProtoContract]
	public class ConfigBetSizing : IOldConvert<ZenreVex.Config.ConfigBetSizing>
	{
		[ProtoMember(1)]
		public bool DoNotCalculateBetSizingStats;
		[ProtoMember(2)]
		public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

		public ZenreVex.Config.ConfigBetSizing Convert()
		{
			return FilterConverter.ConvertConfigBetSizing(this);
		}
	}

	/// <summary>
	/// Board groups of 2.0 (boardGroups.cg, XML).
	/// </summary>
	public class ConfigBoardGroups : IOldConvert<ZenreVex.Config.ConfigBoardGroups>
	{
		public List<BoardGroup> BoardGroups = new List<BoardGroup>();

		public ZenreVex.Config.ConfigBoardGroups Convert()
		{
			return new ZenreVex.Config.ConfigBoardGroups
			{
				BoardGroups = BoardGroups.Select(x => new ZenreVex.Config.BoardGroup { Id = x.Id, Name = x.Name, FlopMask = FilterConverter.ConvertToNewHandStrength(x.FlopMask) }).ToList()
			};
		}
	}

	/// <summary>
	/// A board group of 2.0: a named flop texture.
	/// </summary>
	public class BoardGroup
	{
		public int Id;
		public string Name;
		public FlopBoard FlopMask;
	}

	/// <summary>
	/// Postflop diagram settings of 2.0 (postflopGroups.cg, XML).
	/// </summary>
	public class ConfigPostflopDiagramGroups : IOldConvert<ZenreVex.Config.ConfigPostflopDiagram>
	{
		public double WeakHandsPercentFontSize = 10;

		public ZenreVex.Config.ConfigPostflopDiagram Convert()
		{
			return new ZenreVex.Config.ConfigPostflopDiagram { WeakHandsPercentFontSize = WeakHandsPercentFontSize };
		}
	}

	/// <summary>
	/// The colour markers of 2.0 (colorMarkers.cg, XML).
	/// </summary>
	public class ConfigColorMarkers : IOldConvert<ZenreVex.Config.ConfigColorMarkers>
	{
		public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

		public ZenreVex.Config.ConfigColorMarkers Convert()
		{
			var converter = new ColorMarkersConverter();
			return new ZenreVex.Config.ConfigColorMarkers { ColorMarkers = ColorMarkers.Select(converter.ConvertColorMarker).ToList() };
		}
	}

	public class ColorMarker
	{
		public Guid Id;
		public string Color;
		public string Description;
		public bool IsReg;
	}

	/// <summary>
	/// A player's colour marker of 2.0 (ColorMarkers\*.cm, XML).
	/// </summary>
	public class PlayerColorMarker
	{
		public NicknameRoom Player;
		public ColorMarker ColorMarker;
	}
}
