using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
	/// <summary>
	/// A hand to list by its id in the database, with how to show it: the player in focus (given, or
	/// found by the filter), the group it matched and the note groups.
	/// </summary>
	public class HandIdViewProps
	{
		public int HandId;
		public string Player;
		public FilterGroup Group;
		public List<NoteGroup> NoteGroups;
		public int FilterId;
		public Filter CustomFilter;
		public bool DetectPlayerBasedOnFilter;
		public bool DetectPlayerIfHeHitedFilterOpps;
		public ActionTypes? DetectedByFilterPlayerHitedAction;
		public int? DetectedByFilterPlayerPocketHandCellNmb;

		public static List<HandIdViewProps> FromHandIds(IEnumerable<int> handIds, Func<HandIdViewPropsBuilder, HandIdViewPropsBuilder> build)
		{
			return handIds.Select(x => build(new HandIdViewPropsBuilder(x)).Build()).ToList();
		}
	}

	/// <summary>
	/// Builds HandIdViewProps: new HandIdViewPropsBuilder(handId).Player(nickname)...Build().
	/// </summary>
	public class HandIdViewPropsBuilder
	{
		private readonly HandIdViewProps _props;

		public HandIdViewPropsBuilder(int handId)
		{
			_props = new HandIdViewProps { HandId = handId };
		}

		public HandIdViewPropsBuilder Player(string nickname) => Set(x => x.Player = nickname);

		public HandIdViewPropsBuilder Group(FilterGroup group) => Set(x => x.Group = group);

		public HandIdViewPropsBuilder NoteGroups(List<NoteGroup> noteGroups) => Set(x => x.NoteGroups = noteGroups);

		public HandIdViewPropsBuilder Filter(int filterId) => Set(x => x.FilterId = filterId);

		public HandIdViewPropsBuilder CustomFilter(Filter filter) => Set(x => x.CustomFilter = filter);

		/// <summary>
		/// The player in focus is the one whose hand matches the filter (a case), when set.
		/// </summary>
		public HandIdViewPropsBuilder DetectPlayerBasedOnFilter(bool detect) => Set(x => x.DetectPlayerBasedOnFilter = detect);

		/// <summary>
		/// With DetectPlayerBasedOnFilter, an opportunity of the filter is enough to find the player.
		/// </summary>
		public HandIdViewPropsBuilder DetectPlayerIfHeHitedFilterOpps(bool detect) => Set(x => x.DetectPlayerIfHeHitedFilterOpps = detect);

		/// <summary>
		/// A detected player must have made this action at the filter's decision.
		/// </summary>
		public HandIdViewPropsBuilder DetectedByFilterPlayerHitedAction(ActionTypes? action) => Set(x => x.DetectedByFilterPlayerHitedAction = action);

		/// <summary>
		/// A detected player must hold pocket cards of this preflop diagram cell.
		/// </summary>
		public HandIdViewPropsBuilder DetectedByFilterPlayerPocketHandCellNmb(int cellNmb) => Set(x => x.DetectedByFilterPlayerPocketHandCellNmb = cellNmb);

		public HandIdViewProps Build() => _props;

		private HandIdViewPropsBuilder Set(Action<HandIdViewProps> set)
		{
			set(_props);
			return this;
		}
	}
}
