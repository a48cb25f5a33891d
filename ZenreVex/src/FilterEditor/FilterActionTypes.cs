using System;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
	/// <summary>
	/// An action a filter row asks for: its type and whether the player or a villain makes it.
	/// </summary>
	public enum FilterActionTypes
	{
		/// <summary>
		/// The villain values are not in the same order as the player values (checks come before
		/// folds and raises). Convert through the helper, never by an offset of 5.
		/// </summary>
		PlayerBets,
		PlayerCalls,
		PlayerRaises,
		PlayerFolds,
		PlayerChecks,
		VillainBets,
		VillainCalls,
		VillainChecks,
		VillainFolds,
		VillainRaises
	}

	/// <summary>
	/// Maps FilterActionTypes to and from the action type and the player's flag of ActionInFilter.
	/// </summary>
	public static class FilterActionTypesHelper
	{
		/// <summary>
		/// Drops who acts: PlayerBets and VillainBets both give Bet. Values not listed throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static ActionTypes GetActionType(FilterActionTypes type)
		{
			switch (type)
			{
				case FilterActionTypes.PlayerBets:
				case FilterActionTypes.VillainBets:
					return ActionTypes.Bet;
				case FilterActionTypes.PlayerCalls:
				case FilterActionTypes.VillainCalls:
					return ActionTypes.Call;
				case FilterActionTypes.PlayerRaises:
				case FilterActionTypes.VillainRaises:
					return ActionTypes.Raise;
				case FilterActionTypes.PlayerFolds:
				case FilterActionTypes.VillainFolds:
					return ActionTypes.Fold;
				case FilterActionTypes.PlayerChecks:
				case FilterActionTypes.VillainChecks:
					return ActionTypes.Check;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}

		/// <summary>
		/// The inverse of GetActionType for the five action types. GetActionType(GetType(t, f)) is
		/// t for each of them. Any other type throws.
		/// </summary>
		public static FilterActionTypes GetType(ActionTypes type, bool isPlayersAction)
		{
			switch (type)
			{
				case ActionTypes.Bet:
					return isPlayersAction ? FilterActionTypes.PlayerBets : FilterActionTypes.VillainBets;
				case ActionTypes.Call:
					return isPlayersAction ? FilterActionTypes.PlayerCalls : FilterActionTypes.VillainCalls;
				case ActionTypes.Raise:
					return isPlayersAction ? FilterActionTypes.PlayerRaises : FilterActionTypes.VillainRaises;
				case ActionTypes.Fold:
					return isPlayersAction ? FilterActionTypes.PlayerFolds : FilterActionTypes.VillainFolds;
				case ActionTypes.Check:
					return isPlayersAction ? FilterActionTypes.PlayerChecks : FilterActionTypes.VillainChecks;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}
	}
}
