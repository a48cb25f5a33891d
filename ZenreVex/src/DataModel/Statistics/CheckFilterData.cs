using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel.Statistics
{
	/// <summary>
	/// The result of testing a player's hand against a filter: hit, case and opportunity, the action hit, the next
	/// actions of the player and his villain, the bet sizings and the groups hit; StatData.Update counts it.
	/// </summary>
	public class CheckFilterData
	{
		public Hand Hand;
		public PlayerInHand PlayerInHand;
		public Filter Filter;
		public HitCaseOpp HitCaseOpp = new HitCaseOpp();
		public bool IsPreflopFilter;
		public bool IsVsHero;
		public ActionInHand HitedAction;
		public ActionTypes? LastHerosActionTypeInFilter;
		public ActionInHand NextHerosAction;
		public ActionInHand NextVillainsAction;
		public double ActionProfit;
		public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();
		public List<ushort> HitedGroups;
		public List<ushort> HitedBoardGroups;
		public int DaysToKeepExtraStat;

		public double AmountWon => PlayerInHand.AmountWonInHand;
		public ActionTypes HitedActionType => HitedAction?.Type ?? ActionTypes.None;
		public ActionTypes? NextHerosActionType => NextHerosAction?.Type;
		public ActionTypes? NextVillainsActionType => NextVillainsAction?.Type;
	}

	/// <summary>
	/// Case and opportunity of one bet sizing option (by its short id) in a checked hand.
	/// </summary>
	public class BetSizingCheckData
	{
		public int Id;
		public BetSizingOption BetSizingOption;
		public bool Case;
		public bool Opp;
	}
}
