using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// A 2.0 filter. A group list or bet sizing flagged as default is taken as not set.
	/// </summary>
	[ProtoContract]
	public class Filter
	{
		[ProtoMember(1)]
		public int Id;
		[ProtoMember(2)]
		public string Name;
		[ProtoMember(3)]
		public bool IsBase;
		[ProtoMember(4)]
		public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();
		[ProtoMember(5)]
		public List<int> GroupsIds = new List<int>();
		[ProtoMember(6)]
		public HandStrengthFilter HandStregth = new HandStrengthFilter();
		[ProtoMember(7)]
		public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
		[ProtoMember(8)]
		public List<int> BoardGroupsIds = new List<int>();
		[ProtoMember(9)]
		public ConfigBetSizing BetSizing = new ConfigBetSizing();
		[ProtoMember(10)]
		public bool IsPostflopDiagramGroupsDefault;
		[ProtoMember(11)]
		public bool IsBoardGroupsDefault;
		[ProtoMember(12)]
		public bool IsBetSizingGroupsDefault;
		[ProtoMember(13)]
		public BuildStatRules BuildStatRules = new BuildStatRules();
	}

	[ProtoContract]
	public class BuildStatRules
	{
		[ProtoMember(1)]
		public bool DoNotBuildSecondDiagram;
	}

	/// <summary>
	/// A filter group of 2.0.
	/// </summary>
	[ProtoContract]
	public class FilterGroup
	{
		[ProtoMember(1)]
		public int Id;
		[ProtoMember(2)]
		public string Name;
		[ProtoMember(3)]
		public bool IsBase;
		[ProtoMember(4)]
		public string Description;
		[ProtoMember(5)]
		public string Abbreviation;
		[ProtoMember(6)]
		public string Color;
		[ProtoMember(7)]
		public int FilterId;
		[ProtoMember(8)]
		public bool IsWeak;
	}

	/// <summary>
	/// The actions of one street: rows in the order they happen, each a list of alternatives.
	/// </summary>
	[ProtoContract]
	public class StreetFilterOptions
	{
		[ProtoMember(1)]
		public Streets Street;
		[ProtoMember(2)]
		public List<ProtoList<ActionInFilter>> Actions = new List<ProtoList<ActionInFilter>>();
		[ProtoMember(3)]
		public StreetDetails StreetDetails;
	}

	/// <summary>
	/// A list held in a message of its own, so that a list of lists can be written.
	/// </summary>
	[ProtoContract]
	public class ProtoList<T>
	{
		[ProtoMember(1)]
		public List<T> List = new List<T>();
	}

	[ProtoContract]
	public class StreetDetails
	{
		[ProtoMember(1)]
		public bool IsDefault;
		[ProtoMember(2)]
		public double PlayersLeft;
		[ProtoMember(3)]
		public double PlayersRight;
		[ProtoMember(4)]
		public double InitialPotLeft;
		[ProtoMember(5)]
		public double InitialPotRight;
	}

	[ProtoContract]
	public class ActionInFilter
	{
		[ProtoMember(1)]
		public ActionTypes Type;
		[ProtoMember(2)]
		public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();
		[ProtoMember(3)]
		public bool IsHerosAction;
		[ProtoMember(4)]
		public Positions Positions;
		[ProtoMember(5)]
		public List<FilterStatRange> StatRanges = new List<FilterStatRange>();
		[ProtoMember(6)]
		public bool IsStatRangesAppliedToLeftVillains;
	}

	[ProtoContract]
	public class FilterStatRange
	{
		[ProtoMember(1)]
		public int FilterId;
		[ProtoMember(2)]
		public Range Range;
		[ProtoMember(3)]
		public int MinOpportuniesCount;
	}

	/// <summary>
	/// An interval of 2.0: an upper bound of -1 or double.MaxValue is open.
	/// </summary>
	[ProtoContract(SkipConstructor = true)]
	public class Range
	{
		[ProtoMember(1, IsRequired = true)]
		public double Left;
		[ProtoMember(2, IsRequired = true)]
		public double Right;

		public Range(double left, double right)
		{
			Left = left;
			Right = right;
		}
	}

	/// <summary>
	/// Hand strength of 2.0: a preflop range and an expression (SystemStr) of cell ids joined by
	/// '&amp;', '|', '!' and parentheses.
	/// </summary>
	[ProtoContract]
	public class HandStrengthFilter
	{
		[ProtoMember(1)]
		public bool[] PreflopRange;
		[ProtoMember(2)]
		public string SystemStr;
		[ProtoMember(3)]
		public Dictionary<int, HandStrengthFilterCell> DicId_HandStrengthCell = new Dictionary<int, HandStrengthFilterCell>();
	}

	/// <summary>
	/// One cell of a 2.0 hand strength: board masks per street and a hand value on one street.
	/// </summary>
	[ProtoContract]
	public class HandStrengthFilterCell
	{
		[ProtoMember(1)]
		public FlopBoard FlopBoardMask;
		[ProtoMember(2)]
		public TurnBoard TurnBoardMask;
		[ProtoMember(3)]
		public RiverBoard RiverBoardMask;
		[ProtoMember(4)]
		public HandValues HandValueMask;
		[ProtoMember(5)]
		public Streets? HandValueStreet;
	}
}
