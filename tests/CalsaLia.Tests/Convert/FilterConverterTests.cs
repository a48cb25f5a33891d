using System;
using System.Collections.Generic;
using System.Linq;
using ConvertFrom2_0Lib;
using ZenreVex.Model;
using ZenreVex.Poker;
using Xunit;
using Old = ConvertFrom2_0Lib.Old;

namespace CalsaLia.Tests.Convert
{
	public class FilterConverterTests
	{
		/// <summary>
		/// This builds a cell that carries only a flop hand value, which is enough for the
		/// expression tests.
		/// </summary>
		static Old.HandStrengthFilterCell Cell(Old.HandValues value) => new Old.HandStrengthFilterCell { HandValueMask = value, HandValueStreet = Streets.Flop };

		[Fact]
		public void ConvertFilterCarriesActionsOptionsGroupsAndHandStrength()
		{
			var old = new Old.Filter
			{
				Id = 7, Name = "3bet", GroupsIds = { 1, 2 }, BoardGroupsIds = { 3 }, IsBoardGroupsDefault = true,
				IsBetSizingGroupsDefault = true, BuildStatRules = { DoNotBuildSecondDiagram = true },
				HandOptions = { [Old.HandOptionParameters.MaxBb] = 50 },
				HandStregth = new Old.HandStrengthFilter
				{
					PreflopRange = new[] { true, false }, SystemStr = "1 & !2 | 3",
					DicId_HandStrengthCell = { [1] = Cell(Old.HandValues.TopPair), [2] = Cell(Old.HandValues.Set), [3] = Cell(Old.HandValues.FlushDraw) }
				},
				Streets = { new Old.StreetFilterOptions
				{
					// PlayersRight = -1 and InitialPotRight = double.MaxValue both mean "no upper
					// bound" and become PositiveInfinity (see the street assert below).
					Street = Streets.Flop, StreetDetails = new Old.StreetDetails { PlayersLeft = 2, PlayersRight = -1, InitialPotRight = double.MaxValue },
					Actions = { new Old.ProtoList<Old.ActionInFilter> { List = { new Old.ActionInFilter { Type = ActionTypes.Raise, IsHerosAction = true,
						Pars = { [Old.ActionParameters.IsFirstOnStreet] = 1, [Old.ActionParameters.AmountInBBRight] = -1 },
						StatRanges = { new Old.FilterStatRange { FilterId = 4, Range = new Old.Range(10, -1), MinOpportuniesCount = 5 } } } } } }
				} }
			};

			var filter = FilterConverter.ConvertFilter(old);

			Assert.Equal((7, "3bet"), (filter.Id, filter.Name));
			Assert.Equal(new[] { 1, 2 }, filter.GroupsIds);
			// IsBoardGroupsDefault = true drops the old ids {3}, so the converted list is empty.
			Assert.Empty(filter.BoardGroupsIds);
			// DoNotBuildSecondDiagram is inverted into BuildSecondDiagram.
			Assert.False(filter.BuildSecondDiagram);
			Assert.Equal(50, filter.HandOptions[HandOptionParameters.MaxBb]);
			var street = filter.Streets.Single();
			Assert.Equal((2d, double.PositiveInfinity, double.PositiveInfinity), (street.StreetDetails.InitialPlayersCountRange.Left, street.StreetDetails.InitialPlayersCountRange.Right, street.StreetDetails.InitialPotRange.Right));
			var action = street.ActionRows.Single().Actions.Single();
			Assert.True(action.IsPlayersAction);
			Assert.Equal(1, action.Pars[ActionParameters.IsFirst]);
			Assert.Equal(double.PositiveInfinity, action.Pars[ActionParameters.AmountInBBRight]);
			Assert.Equal((4, 10d, double.PositiveInfinity, 5), (action.StatRanges[0].FilterId, action.StatRanges[0].Range.Left, action.StatRanges[0].Range.Right, action.StatRanges[0].MinOpportuniesCount));

			Assert.False(filter.HandStregth.IsFullPreflopRange);
			// "1 & !2 | 3" splits at the Or because And binds tighter. Items[0] is a nested card
			// for "1 & !2", items[1] is the Or, and items[2] is cell 3.
			var items = filter.HandStregth.Card.Items;
			Assert.Equal(HandStrengthOperators.Or, ((HandStrengthCardOperator)items[1]).Operator);
			Assert.Equal(HandValues.FlushDraw, ((HandStrengthCardCell)items[2]).FlopHandValueMask);
			var and = ((HandStrengthCard)items[0]).Items;
			// Inside the group the negation stays a separate Not operator, unlike "(1)|(!2)" in
			// NegatedGroupFoldsIntoTheOperatorBeforeIt.
			Assert.Equal(new[] { HandStrengthOperators.And, HandStrengthOperators.Not }, and.OfType<HandStrengthCardOperator>().Select(x => x.Operator));
			Assert.Equal(new[] { HandValues.TopPair, HandValues.Set }, and.OfType<HandStrengthCardCell>().Select(x => x.FlopHandValueMask));
		}

		[Theory]
		[InlineData("1|2", "(1)|(2)")]
		[InlineData("12&3|45", "(12&3)|(45)")]
		[InlineData("(1|2)&3", "((1)|(2))&3")]
		[InlineData("(1&2)|(3&4)|5", "((1&2))|(((3&4))|(5))")]
		public void AddScopesForOrWrapsBothOperandsOfEachOr(string expression, string expected)
		{
			Assert.Equal(expected, FilterConverter.AddScopesForOr(expression));
		}

		[Fact]
		public void NegatedGroupFoldsIntoTheOperatorBeforeIt()
		{
			var cells = new Dictionary<int, Old.HandStrengthFilterCell> { [1] = Cell(Old.HandValues.TopPair), [2] = Cell(Old.HandValues.Set) };

			// A negated group right after an Or folds into OrNot, leaving three items: cell,
			// OrNot, cell.
			var card = FilterConverter.ConvertExpressionToCard("(1)|(!2)", cells);

			Assert.Equal(HandStrengthOperators.OrNot, ((HandStrengthCardOperator)card.Items[1]).Operator);
			Assert.Equal(3, card.Items.Count);
		}

		[Fact]
		public void CellExpandsGroupedFlagsIntoTheirRanksOnly()
		{
			var cell = FilterConverter.ConvertHandStrengthCell(new Old.HandStrengthFilterCell
			{
				FlopBoardMask = Old.FlopBoard.HighCardT8 | Old.FlopBoard.ThreeOnBoard,
				TurnBoardMask = Old.TurnBoard.TLower,
				RiverBoardMask = Old.RiverBoard.KJ,
				HandValueMask = Old.HandValues.TwoPairOrTrips,
				HandValueStreet = Streets.Turn
			});

			Assert.Equal(FlopBoard.FirstCardT | FlopBoard.FirstCard9 | FlopBoard.FirstCard8 | FlopBoard.ThreeOnBoard, cell.FlopBoardMask);
			Assert.Equal(TurnBoard.T | TurnBoard.TDefinitly8 | TurnBoard.TDefinitly7, cell.TurnBoardMask);
			Assert.Equal(RiverBoard.K | RiverBoard.Q | RiverBoard.J, cell.RiverBoardMask);
			Assert.Equal(HandValues.TwoPairHalf | HandValues.TripsHalf, cell.TurnHandValueMask);
			Assert.Equal((HandValues)0, cell.FlopHandValueMask);
		}

		[Fact]
		public void OldConfigsConvertToTheCurrentOnes()
		{
			var marker = new Old.ColorMarker { Id = Guid.NewGuid(), Color = "#FF0000", Description = "Fish", IsReg = false };
			var bet = new BetSizingOption { ActionType = ActionTypes.Raise, AmountRange = new ZenreVex.Range(2, double.PositiveInfinity), InBB = true };

			var markers = new Old.ConfigColorMarkers { ColorMarkers = { marker } }.Convert().ColorMarkers.Single();
			var betSizing = new Old.ConfigBetSizing { DoNotCalculateBetSizingStats = true, BetSizingOptions = { bet } }.Convert();

			Assert.Equal((marker.Id, "#FF0000", "Fish"), (markers.Id, markers.Color, markers.Description));
			Assert.True(betSizing.DoNotCalculateBetSizingStats);
			var option = betSizing.BetSizingOptions.Single();
			// The option is copied, not shared with the old config.
			Assert.NotSame(bet, option);
			Assert.Equal((ActionTypes.Raise, 2d, double.PositiveInfinity, true), (option.ActionType, option.AmountRange.Left, option.AmountRange.Right, option.InBB));
		}
	}
}
