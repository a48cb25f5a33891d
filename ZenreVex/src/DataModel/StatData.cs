/*
 * Accumulates one poker statistic as counts of cases and opportunities, together with a running
 * mean and spread of action profit and optional detail sets: preflop and postflop diagrams, board
 * groups, next actions, bet sizings and dated windows. Update folds in one CheckFilterData; it
 * returns early unless the input is an opportunity, creates detail sets on first use through the
 * Get accessors, and counts cases and opportunities last. AddData merges a second instance. It
 * sums the counters, pools the means and spreads, and stores a Clone of any nested set this
 * instance lacks. The computed properties turn counter pairs into percentages.
 */
using System;
using ZenreVex.Poker;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel.HandsListStat;
using ZenreVex.DataModel.RuntimeModels;
using ZenreVex.DataModel.Statistics;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Protobuf-net keys each member by its ProtoMember number, so renumbering or reusing a number
	/// would misread data that is already stored.
	/// </summary>
	[ProtoContract]
	public class StatData
	{
		/// <summary>
		/// Cases is the numerator and Opportunities the denominator of the main statistic (see
		/// StatValue and StatValueDouble).
		/// </summary>
		[ProtoMember(1)]
		public int Cases;
		[ProtoMember(2)]
		public int Opportunities;
		[ProtoMember(3)]
		public PreflopDiagramDataMemoryLight PreflopDiagramData;
		[ProtoMember(4)]
		public PostflopDiagramDataMemoryLight PostflopDiagramData;
		/// <summary>
		/// These count only inputs flagged IsVsHero and form their own ratio in VsHeroStatValue.
		/// </summary>
		[ProtoMember(5)]
		public int VsHeroCases;
		[ProtoMember(6)]
		public int VsHeroOpps;
		/// <summary>
		/// Each entry is a short dated window from StartDate to EndDate. Entries are added and
		/// pruned by IncrementStatByPeriod.
		/// </summary>
		[ProtoMember(7)]
		public List<StatDataPeriodical> StatDatasByPreriod;
		[ProtoMember(8)]
		public List<BoardGroupStatData> BoardStatDatas;
		[ProtoMember(9)]
		public NextActionStatDataSet NextActionsStatDatas;
		[ProtoMember(10)]
		public int WonHandCases;
		[ProtoMember(11)]
		public int WentToSdCases;
		[ProtoMember(12)]
		public int WonHandAtSdCases;
		[ProtoMember(13)]
		public BetSizingDataSet BetSizingDataSet;
		/// <summary>
		/// This is a plain sum over every case, folds included, unlike the average and dispersion
		/// below.
		/// </summary>
		[ProtoMember(14)]
		public float ActionProfit;
		[ProtoMember(15)]
		public float ActionProfitAverage;
		/// <summary>
		/// This holds a population standard deviation, the square root of the variance, and not the
		/// variance itself.
		/// </summary>
		[ProtoMember(16)]
		public float ActionProfitDispersion;
		[ProtoMember(17)]
		public float AmountWon { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		/// <summary>
		/// Cases that count in ActionProfitAverage and ActionProfitDispersion, which leave folds out.
		/// </summary>
		[ProtoMember(18)]
		public int ActionProfitCases;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData AddData(StatData statData)
		{
			// The total profit and the amount won are plain sums, so adding them needs no
			// weighting.
			ActionProfit += statData.ActionProfit;
			AmountWon += statData.AmountWon;

			//Action profit statistic
			if (statData.ActionProfitCases + ActionProfitCases > 0)
			{
				// This is the case-weighted mean. For example, 2 cases averaging 10 merged with 3
				// cases averaging 20 gives (20+60)/5 = 16. A side with zero cases adds nothing to
				// it.
				var newAverage = ((statData.ActionProfitAverage * statData.ActionProfitCases) + (ActionProfitAverage * ActionProfitCases))/(statData.ActionProfitCases + ActionProfitCases);
				ActionProfitDispersion = CombineDispersions(ActionProfitDispersion,
					ActionProfitAverage,
					ActionProfitCases,
					statData.ActionProfitDispersion,
					statData.ActionProfitAverage, statData.ActionProfitCases,
					newAverage);
				// ActionProfitCases is only added to below, so the pooling above still sees each
				// side's own case count.
				ActionProfitAverage = newAverage;
			}

			// Even when both counts are zero this is still safe, because it only adds.
			ActionProfitCases += statData.ActionProfitCases;

			Cases += statData.Cases;
			Opportunities += statData.Opportunities;
			VsHeroCases += statData.VsHeroCases;
			VsHeroOpps += statData.VsHeroOpps;
			WonHandCases += statData.WonHandCases;
			WentToSdCases += statData.WentToSdCases;
			WonHandAtSdCases += statData.WonHandAtSdCases;
			// For each nested set, a missing set here takes a Clone of the other's set, and an
			// existing one merges it through its own AddData.
			if (statData.PreflopDiagramData != null)
			{
				if (PreflopDiagramData == null)
				{
					PreflopDiagramData = statData.PreflopDiagramData.Clone();
				}
				else
				{
					PreflopDiagramData.AddData(statData.PreflopDiagramData);
				}
			}

			if (statData.PostflopDiagramData != null)
			{
				if (PostflopDiagramData == null)
				{
					PostflopDiagramData = statData.PostflopDiagramData.Clone();
				}
				else
				{
					PostflopDiagramData.AddData(statData.PostflopDiagramData);
				}
			}

			if (statData.BoardStatDatas != null)
			{
				if (BoardStatDatas == null)
					BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
				else
				{
					// Board groups are matched by BoardGroupId, and an unmatched group is appended
					// as a clone. If a second entry in the other list has the same id, it finds
					// that appended clone and merges into it.
					foreach (var otherBoardStatData in statData.BoardStatDatas)
					{
						BoardGroupStatData boardGroupStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
						if (boardGroupStatData!=null)
							boardGroupStatData.AddData(otherBoardStatData);
						else
							BoardStatDatas.Add(otherBoardStatData.Clone());
					}
				}
			}

			if (statData.NextActionsStatDatas != null)
			{
				if (NextActionsStatDatas == null)
					NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
				else
				{
					NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
				}
			}

			if (statData.BetSizingDataSet != null)
			{
				if (BetSizingDataSet == null)
					BetSizingDataSet = statData.BetSizingDataSet.Clone();
				else
				{
					BetSizingDataSet.AddData(statData.BetSizingDataSet);
				}
			}

			if (statData.StatDatasByPreriod != null)
			{
				if (StatDatasByPreriod == null)
				{
					StatDatasByPreriod = statData.StatDatasByPreriod.Select(x => x.Clone()).ToList();
				}
				else
				{
					// Windows are matched only by an exact StartDate, so windows that overlap but
					// start on different days stay separate.
					foreach (var otherStatDataByPeriod in statData.StatDatasByPreriod)
					{
						var statDataByPeriod = StatDatasByPreriod.FirstOrDefault(x=>x.StartDate==otherStatDataByPeriod.StartDate);
						if (statDataByPeriod != null)
							statDataByPeriod.AddData(otherStatDataByPeriod);
						else
							StatDatasByPreriod.Add(otherStatDataByPeriod.Clone());
					}
				}
			}

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
	    public StatData IncrementExpressionsVariables(StatData statData)
	    {
	        Cases += statData.Cases;
	        Opportunities += statData.Opportunities;

	        VsHeroCases += statData.VsHeroCases;
	        VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
	        WentToSdCases += statData.WentToSdCases;
	        WonHandAtSdCases += statData.WonHandAtSdCases;

	        return this;
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData Update(CheckFilterData checkData, bool insert = true, bool allowDuplicatesInDiagram = false)
		{
			// A non-opportunity changes nothing, not even the dated windows or AmountWon.
			if (!checkData.HitCaseOpp.Opp)
				return this;

			if (checkData.HitCaseOpp.Case)
			{
				AmountWon += (float)checkData.AmountWon;
			}

			if (checkData.HitedAction != null)
			{
				if (checkData.HitCaseOpp.Case)
				{
					ActionProfit += (float)checkData.ActionProfit;
					// Folds add to ActionProfit but are kept out of the running average and
					// dispersion. Cases still counts them, so ActionProfitCases counts the rest.
					if (checkData.HitedAction.Type != ActionTypes.Fold)
					{
						// The first sample seeds the average.
						if (ActionProfitCases == 0)
						{
							ActionProfitAverage = (float)checkData.ActionProfit;
							ActionProfitDispersion = 0;
						}
						else
						{
							// Updates the running mean and spread in one step from the old values
							// and the new sample (see CalculateDispersion).
							ActionProfitDispersion = CalculateDispersion(ActionProfitDispersion,
							    ActionProfitCases,
							    checkData.ActionProfit,
							    ActionProfitAverage, out var newAverage);
						    ActionProfitAverage = newAverage;
						}
						ActionProfitCases++;
					}
				}

				// Hands go into the preflop diagram only when hole cards are known and the hited
				// action is not a fold.
				if (checkData.IsPreflopFilter && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != ActionTypes.Fold)
				{
					// A hand counts as a hit when it is a case, or when hero's last action type in
					// the filter differs from the hited action type. A hit that is not a case is
					// drawn only when the filter asks for a second diagram.
					bool isHit = checkData.HitCaseOpp.Case
						|| (checkData.LastHerosActionTypeInFilter.HasValue && checkData.LastHerosActionTypeInFilter.Value != checkData.HitedActionType);
					if (isHit && (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram))
					{
						// This LINQ query is lazy, so it runs once for Any and again for the
						// foreach. It keeps sizings that are cases or whose option is a fold or a
						// call.
						var preflopBetSizingIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.Fold || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x=>x.Id);
						void AddPreflopHand(int id)
						{
							PreflopDiagramDataMemoryLight memoryDiagramData = GetPreflopDiagramData();
							PocketCards pocketCards = checkData.PlayerInHand.PocketCards;
							memoryDiagramData.AddHand(pocketCards, checkData.Hand.IdInDatabase, insert, checkData.IsVsHero,
								DateExtensions.ToDateHash(checkData.Hand.DatePlayed),
								checkData.HitedActionType == ActionTypes.Raise,
								id, checkData.ActionProfit,
								checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet,
								allowDuplicatesInDiagram);
						}

						if (!preflopBetSizingIds.Any())
						{
							// Id 0 is used when no sizing matches. Otherwise the same hand is
							// added once for each matching sizing id.
							AddPreflopHand(0);
						}
						else
						{
							foreach (var betSizingId in preflopBetSizingIds)
							{
								AddPreflopHand(betSizingId);
							}
						}
					}
				}

				if (checkData.IsPreflopFilter)
				{
					// Raise stats are counted only when a raise was possible or one was made. Call
					// stats are counted for every preflop input that reaches here, whether or not
					// it is a case.
					if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
					{
						GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
					}
					GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
				}

				if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
				{
					// Unlike the preflop branch, only sizings that are cases are kept here.
					var betSizingIds = checkData.BetSizingData.Where(x => x.Case).Select(x=>x.Id);
					void Action(int id)
					{
						var postflopDiagramData = GetPostflopDiagramData();
						postflopDiagramData.AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert, checkData.IsVsHero, checkData.HitedBoardGroups, DateExtensions.ToDateHash(checkData.Hand.DatePlayed), id,
							checkData.ActionProfit, checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet, allowDuplicatesInDiagram);
					}

					if (!betSizingIds.Any())
					{
						Action(0);
					}
					else
					{
						foreach (var betSizingId in betSizingIds)
						{
							Action(betSizingId);
						}
					}
				}

				if (checkData.HitedBoardGroups != null)
				{
					foreach (ushort hitedBoardGroup in checkData.HitedBoardGroups)
					{
						// Opp is always true at this point because of the early return, so each
						// hited board group gains one opportunity.
						var boardGroupStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);
						boardGroupStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;
						boardGroupStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;
						var boardNextActionData = boardGroupStatData.GetNextHerosActionsStatData();
						if (checkData.HitCaseOpp.Case)
						{
							boardGroupStatData.ActionProfit += checkData.ActionProfit;
						}
						if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
						{
							// The action taken is passed with first flag true. Its analog types
							// follow with false, and Raise is left out unless a raise was
							// possible.
							boardNextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
							ActionTypesExtensions.GetAnalogActionTypes(checkData.NextHerosActionType.Value).ForEach(x =>
							{
								if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
									boardNextActionData.Increment(x, false, true);
							});
						}
					}
				}

				// Next-action stats are kept only for cases whose hited action is not a fold.
				if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.Fold)
				{
					var nextActionStatDataSet = GetNextActionStatDatas();
					if (checkData.NextHerosActionType.HasValue)
					{
						nextActionStatDataSet.Increment(true, checkData.NextHerosActionType.Value, true, true);
						ActionTypesExtensions.GetAnalogActionTypes(checkData.NextHerosActionType.Value).ForEach(x =>
						{
							if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
								nextActionStatDataSet.Increment(true, x, false, true);
						});
					}

					if (checkData.NextVillainsActionType.HasValue)
					{
						// When hero bet or raised and the villain's next action is a check or a
						// bet, the villain side is not given that action. It is recorded as Fold,
						// with Call and Raise passed with false.
						if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet)
							&& (checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
						{
							nextActionStatDataSet.Increment(false, ActionTypes.Fold, true, true);
							nextActionStatDataSet.Increment(false, ActionTypes.Call, false, true);
							nextActionStatDataSet.Increment(false, ActionTypes.Raise, false, true);
						}
						else
						{
							nextActionStatDataSet.Increment(false, checkData.NextVillainsActionType.Value, true, true);
							ActionTypesExtensions.GetAnalogActionTypes(checkData.NextVillainsActionType.Value).ForEach(x =>
							{
								if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
									nextActionStatDataSet.Increment(false, x, false, true);
							});
						}
					}
					else if (!(checkData.HitedAction.Type == ActionTypes.Call && checkData.HitedAction.IsAlmostAllin))
					{
						nextActionStatDataSet.Increment(false, ActionTypes.Fold, true, true);
						nextActionStatDataSet.Increment(false, ActionTypes.Call, false, true);
						nextActionStatDataSet.Increment(false, ActionTypes.Raise, false, true);
					}
				}

				if (checkData.BetSizingData.Count > 0)
				{
					foreach (BetSizingCheckData data in checkData.BetSizingData)
					{
						// The set is created on the first entry, and each entry is counted
						// separately by its Id.
						GetOrCreateBetSizingDataSet().Increment(data.Id, data.Case, data.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
					}
				}

				if (checkData.IsVsHero)
				{
					IncrementVsHeroCaseOpp(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
				}
			}

			if (checkData.DaysToKeepExtraStat > 0)
			{
				// Dated windows are tracked only when a positive retention in days is given.
				IncrementStatByPeriod(checkData.Hand.DatePlayed, checkData.DaysToKeepExtraStat, checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
			}

			if (checkData.HitCaseOpp.Case)
			{
				WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
				WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
				// This needs both flags, so WonHandAtSdCases never exceeds WentToSdCases.
				WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
			}

			// Cases and opportunities are counted last, after every step above.
			IncrementCaseOpp(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CalculateDispersion(double dispersion, int cases, double value, double average, out float newAverage)
		{
			newAverage = (float)(1.0/(cases+ 1.0)*(average*(cases) + value));
			double averageShift = newAverage - average;
			return (float)Math.Sqrt(1.0 / (cases+ 1.0) * ((cases) * (Math.Pow(dispersion, 2.0) + Math.Pow(averageShift, 2.0)) + Math.Pow(value -newAverage, 2.0)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CombineDispersions(double dispersion, double average, int cases, double otherDispersion, double otherAverage, int otherCases, double newAverage)
		{
			return (float)Math.Sqrt(1.0 / (cases + otherCases) * (Math.Pow(dispersion, 2)*cases + Math.Pow(average, 2.0)*cases + Math.Pow(otherDispersion, 2.0)*otherCases + Math.Pow(otherAverage, 2.0)*otherCases - 2* newAverage*(cases*average + otherCases*otherAverage) + (cases + otherCases) *Math.Pow(newAverage, 2)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncrementStatByPeriod(DateTime datePlayed, int daysToKeep, bool addCase, bool addOpp)
		{
			// A hand older than daysToKeep, measured from the current clock, is ignored.
			if (DateTime.Now - datePlayed > TimeSpan.FromDays(daysToKeep))
				return;

			ushort dateHash = datePlayed.ToDateHash();
			var existingStat = GetExistingExtraStatOrNull(dateHash);
			if (existingStat != null)
			{
				existingStat.Cases += (ushort)(addCase ? 1 : 0);
				existingStat.Opps += (ushort)(addOpp ? 1 : 0);
			}
			else
			{
				// A new window starts on the hand's date and ends 2 days later when daysToKeep is
				// 7 or less, otherwise 5 days later. For example, a 30-day retention gives
				// Start..Start+5.
				GetStatDatasByPeriod().Add(new StatDataPeriodical()
				{
					Cases = (ushort)(addCase ? 1 : 0),
					Opps = (ushort)(addOpp ? 1 : 0),
					StartDate = dateHash,
					EndDate = dateHash.IncrementDays((ushort)(daysToKeep <= 7 ? 2 : 5))
				});
				// Pruning runs only when a window is created, not on each increment.
				CleanUpOldRecords(daysToKeep);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CleanUpOldRecords(int daysToKeep)
		{
			DateTime now = DateTime.Now;
			// A window is dropped once its EndDate is more than daysToKeep days in the past.
			GetStatDatasByPeriod().RemoveAll(x => (now - x.EndDate.ToDateTime()).TotalDays > daysToKeep);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StatDataPeriodical GetExistingExtraStatOrNull(int datePlayedMask)
		{
			return GetStatDatasByPeriod().FirstOrDefault(x => datePlayedMask.IsInRange(x.StartDate, x.EndDate));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncrementBoardGroupStat(byte boardGroupId, int casesCnt, int oppsCnt)
		{
			var boardGroupStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);
			// An increment that would bring Opportunites to 32767 or more is skipped whole, cases
			// included. For example, 32760 + 7 is skipped.
			if (boardGroupStatData.Opportunites + oppsCnt >= 32767)
				return;
			boardGroupStatData.Cases += (ushort)casesCnt;
			boardGroupStatData.Opportunites += (ushort)oppsCnt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncrementCaseOpp(bool addCase, bool addOpp)
		{
			Cases += addCase ? 1 : 0;
			Opportunities += addOpp ? 1 : 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncrementVsHeroCaseOpp(bool addCase, bool addOpp)
		{
			VsHeroCases += (ushort)(addCase ? 1 : 0);
			VsHeroOpps += (ushort)(addOpp ? 1 : 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// Only the two main counters are checked here. Nested sets and profit figures can be
			// non-empty while this still returns true.
			return Cases == 0 && Opportunities == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDiagramDataEmpty()
		{
			// The result is false if the preflop diagram has data; otherwise it is the postflop
			// diagram's emptiness. It is true when neither diagram exists.
			if (PreflopDiagramData != null)
			{
				if (!PreflopDiagramData.IsEmpty())
					return false;
			}
			if (PostflopDiagramData != null)
			{
				return PostflopDiagramData.IsEmpty();
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetUngroupedHands()
		{
			return new List<int>();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
		{
			if (PreflopDiagramData == null)
				PreflopDiagramData = new PreflopDiagramDataMemoryLight();
			return PreflopDiagramData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
		{
			if (PostflopDiagramData == null)
				PostflopDiagramData = new PostflopDiagramDataMemoryLight();
			return PostflopDiagramData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? StatValueDouble()
		{
			// Gives a percentage, or null with no opportunities. For example, 3 cases over 12
			// opportunities gives 25.
			return Opportunities <= 0 ? default(double?) : (double)Cases / (double)Opportunities * 100d;
		}

		

		public StatValue StatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Cases.GetStatValue(Opportunities);
			}
		}
		public StatValue WonHandStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Won and went-to-showdown rates use Cases as their denominator, while
				// won-at-showdown uses WentToSdCases.
				return WonHandCases.GetStatValue(Cases);
			}
		}
		public StatValue WentToSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return WentToSdCases.GetStatValue(Cases);
			}
		}
		public StatValue WonAtSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return WonHandAtSdCases.GetStatValue(WentToSdCases);
			}
		}
		public StatValue VsHeroStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return VsHeroCases.GetStatValue(VsHeroOpps);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AvailableHandsCount()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<StatDataPeriodical> GetStatDatasByPeriod()
		{
			// Like the other Get accessors, this creates the member on first use, so callers never
			// receive null.
			if (StatDatasByPreriod == null)
			{
				StatDatasByPreriod = new List<StatDataPeriodical>();
			}
			return StatDatasByPreriod;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<BoardGroupStatData> GetBoardStatDatas()
		{
			if (BoardStatDatas == null)
			{
				BoardStatDatas = new List<BoardGroupStatData>();
			}
			return BoardStatDatas;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NextActionStatDataSet GetNextActionStatDatas()
		{
			if (NextActionsStatDatas == null)
			{
				NextActionsStatDatas = new NextActionStatDataSet();
			}
			return NextActionsStatDatas;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatDatePreiodicalResult GetPeriodicalStatData()
		{
			// Without windows, an all-zero default struct is returned.
			if (StatDatasByPreriod == null)
				return default(StatDatePreiodicalResult);
			StatDatePreiodicalResult statDatePreiodicalResult = new StatDatePreiodicalResult();
			foreach (StatDataPeriodical statDataPeriodical in StatDatasByPreriod)
			{
				statDatePreiodicalResult.Cases+= statDataPeriodical.Cases;
				statDatePreiodicalResult.Opps+= statDataPeriodical.Opps;
				// The day spans are summed per window, so two windows of 2 days each give Days =
				// 4.
				statDatePreiodicalResult.Days+= (int)(statDataPeriodical.EndDate.ToDateTime() - statDataPeriodical.StartDate.ToDateTime()).TotalDays;
				// This keeps the smallest StartDate. A value of 0 means no value has been set yet.
				if (statDatePreiodicalResult.EarliestDateMask > statDataPeriodical.StartDate || statDatePreiodicalResult.EarliestDateMask == 0)
					statDatePreiodicalResult.EarliestDateMask = statDataPeriodical.StartDate;
			}

			return statDatePreiodicalResult;
		}

		/// <summary>
		/// Totals over all dated windows, built by GetPeriodicalStatData.
		/// </summary>
		public struct StatDatePreiodicalResult
		{
			public int Days;
			public int Cases;
			public int Opps;
			public ushort EarliestDateMask;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
		{
			// Unlike GetBoardStatDatas, this never creates anything. It returns null when there is
			// no list or no matching group id.
			if (BoardStatDatas == null)
				return null;
			return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public BetSizingDataSet GetOrCreateBetSizingDataSet()
		{
			if (BetSizingDataSet == null)
				BetSizingDataSet = new BetSizingDataSet();
			return BetSizingDataSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
		{
			// Returns null when there is no postflop data or the filter selects no postflop
			// groups. Otherwise the proxy's StatData is pointed back at this instance.
			if (PostflopDiagramData != null && filter.GetPostflopGroupsIds().Count > 0)
			{
				var post = PostflopDiagramData.GetDataForGroups(filter.GetPostflopGroupsIds(), handFilter, toSort, excludeIfFacedRaiseOrBet);
				post.StatData = this;
				return post;
			}
			return null;
		}
	}
}
