/*
 * Adapts a hand-data action filter model for editing and display. The constructor and SetModel
 * turn the model's chosen preflop, flop, turn and river action rows and preflop facing actions
 * into lists of selectable row view models, one per value the helpers offer. They also copy the
 * street, player-count and last-action settings. GetModel reverses this, writing back only the
 * selected rows and the scalar values. ToFilterCells builds summary cells for a filter's active
 * criteria, each with an action that clears that one criterion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using System.Windows;
using CalsaLia;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
    {
        /// <summary>
        /// The three postflop lists must exist before SetModel runs, because SetModel appends to
        /// them rather than replacing them. The preflop lists need no setup, since SetModel assigns
        /// fresh ones.
        /// </summary>
        public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model, object parent = null) : base(model, false, parent)
        {
            FlopActionRows = new List<PostflopActionRowViewModel>();
            TurnActionRows = new List<PostflopActionRowViewModel>();
            RiverActionRows = new List<PostflopActionRowViewModel>();
            SetModel(model);
        }

        public override void SetModel(ReportHandDataActionFilter model)
        {
            // Each street gets one row per available postflop row, selected when the model's list
            // for that street contains it. Rows are appended in place, and List<T> raises no
            // collection-change events, so nothing bound to these lists is told about the added
            // rows.
            foreach (var row in ActionRowsHelper.AvailablePostflopRowsExceptNone)
            {
                FlopActionRows.Add(new PostflopActionRowViewModel(row, model.FlopActionRows.Contains(row)));
                TurnActionRows.Add(new PostflopActionRowViewModel(row, model.TurnActionRows.Contains(row)));
                RiverActionRows.Add(new PostflopActionRowViewModel(row, model.RiverActionRows.Contains(row)));
            }

            AllInStreet = model.AllInStreet;

            // Unlike the postflop lists, the preflop lists are rebuilt whole and assigned through
            // their setters, which raise change notifications. Each value the helper offers
            // becomes a row, selected when the model already contains it.
            PreflopActionFacing = PreflopActionFacingHelper.AllPreflopActionFacingExceptOther.ToList(x => new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x)));
            PreflopActionRows = ActionRowsHelper.AvailablePreflopRowsExceptNone.ToList(x => new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x)));

            LastStreet = model.LastStreet;
            PlayersCountOnFlop = model.PlayersCountOnFlop;
            IsLastPlayersActionOnStreetPreflop = model.IsLastPlayersActionOnStreetPreflop;
            IsLastPlayersActionOnStreetFlop = model.IsLastPlayersActionOnStreetFlop;
            IsLastPlayersActionOnStreetTurn = model.IsLastPlayersActionOnStreetTurn;
            IsLastPlayersActionOnStreetRiver = model.IsLastPlayersActionOnStreetRiver;
        }

        /// <summary>
        /// Mutates and returns the model passed in rather than creating one. Each multi-choice list
        /// is replaced by the values of the rows whose IsSelected is set, in the helper's order. A
        /// filter round-tripped through SetModel and GetModel therefore keeps only values the
        /// helpers offer.
        /// </summary>
        public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
        {
            model.FlopActionRows = FlopActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
            model.TurnActionRows = TurnActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
            model.RiverActionRows = RiverActionRows.Where(x => x.IsSelected).ToList(x => x.Row);

            model.AllInStreet = AllInStreet;

            model.PreflopActionFacing = PreflopActionFacing.Where(x => x.IsSelected).ToList(x => x.Action);
            model.PreflopActionRows = PreflopActionRows.Where(x => x.IsSelected).ToList(x => x.Row);

            model.LastStreet = LastStreet;
            model.PlayersCountOnFlop = PlayersCountOnFlop;
            model.IsLastPlayersActionOnStreetPreflop = IsLastPlayersActionOnStreetPreflop;
            model.IsLastPlayersActionOnStreetFlop = IsLastPlayersActionOnStreetFlop;
            model.IsLastPlayersActionOnStreetTurn = IsLastPlayersActionOnStreetTurn;
            model.IsLastPlayersActionOnStreetRiver = IsLastPlayersActionOnStreetRiver;
            return model;
        }

		/// <summary>
		/// Built anew on each read. The element type is nullable to match AllInStreet and
		/// LastStreet, where null means no street criterion, as ToFilterCells treats it.
		/// </summary>
		public List<Streets?> AvailableStreets
		{
			get { return new List<Streets?>() { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }; }
		}

	    public List<PlayersCountOnFlop?> AvailablePlayerCounts
	    {
	        get {return new List<PlayersCountOnFlop?>() { ZenreVex.Poker.PlayersCountOnFlop.Two, ZenreVex.Poker.PlayersCountOnFlop.Three, ZenreVex.Poker.PlayersCountOnFlop.FourOrMore }; }
	    }

	    /// <summary>
	    /// Each setter raises its change notification on every assignment, even when the value is
	    /// unchanged.
	    /// </summary>
	    private Streets? allInStreet;
        public Streets? AllInStreet
        {
            get { return allInStreet; }
            set
            {
                allInStreet = value;
                RaisePropertyChanged("AllInStreet");
            }
        }

        private Streets? lastStreet;
        public Streets? LastStreet
        {
            get { return lastStreet; }
            set
            {
                lastStreet = value;
                RaisePropertyChanged("LastStreet");
            }
        }

        private PlayersCountOnFlop? playerCountOnFlop;
        public PlayersCountOnFlop? PlayersCountOnFlop
        {
            get { return playerCountOnFlop; }
            set
            {
                playerCountOnFlop = value;
                RaisePropertyChanged("PlayersCountOnFlop");
            }
        }

        private List<PreflopActionRowViewModel> preflopActionRows;
        public List<PreflopActionRowViewModel> PreflopActionRows
        {
            get { return preflopActionRows; }
            set
            {
                preflopActionRows = value;
                RaisePropertyChanged("PreflopActionRows");
            }
        }

        private List<PostflopActionRowViewModel> flopActionRows;
        public List<PostflopActionRowViewModel> FlopActionRows
        {
            get { return flopActionRows; }
            set
            {
                flopActionRows = value;
                RaisePropertyChanged("FlopActionRows");
            }
        }

        private List<PostflopActionRowViewModel> turnActionRows;
        public List<PostflopActionRowViewModel> TurnActionRows
        {
            get { return turnActionRows; }
            set
            {
                turnActionRows = value;
                RaisePropertyChanged("TurnActionRows");
            }
        }

        private List<PostflopActionRowViewModel> riverActionRows;
        public List<PostflopActionRowViewModel> RiverActionRows
        {
            get { return riverActionRows; }
            set
            {
                riverActionRows = value;
                RaisePropertyChanged("RiverActionRows");
            }
        }

        private List<PreflopActionFacingViewModel> preflopActionFacing;
        public List<PreflopActionFacingViewModel> PreflopActionFacing
        {
            get { return preflopActionFacing; }
            set
            {
                preflopActionFacing = value;
                RaisePropertyChanged("PreflopActionFacing");
            }
        }

        /// <summary>
        /// Besides being copied to and from the model, these four flags decide within ToFilterCells
        /// whether a street's label ends in "+".
        /// </summary>
        private bool isLastPlayersActionOnStreetPreflop;

        public bool IsLastPlayersActionOnStreetPreflop
        {
            get { return isLastPlayersActionOnStreetPreflop; }
            set
            {
                isLastPlayersActionOnStreetPreflop = value;
                RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetPreflop));
            }
        }

        private bool isLastPlayersActionOnStreetFlop;

        public bool IsLastPlayersActionOnStreetFlop
        {
            get { return isLastPlayersActionOnStreetFlop; }
            set
            {
                isLastPlayersActionOnStreetFlop = value;
                RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetFlop));
            }
        }

        private bool isLastPlayersActionOnStreetTurn;

        public bool IsLastPlayersActionOnStreetTurn
        {
            get { return isLastPlayersActionOnStreetTurn; }
            set
            {
                isLastPlayersActionOnStreetTurn = value;
                RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetTurn));
            }
        }

        private bool isLastPlayersActionOnStreetRiver;
        public bool IsLastPlayersActionOnStreetRiver
        {
            get { return isLastPlayersActionOnStreetRiver; }
            set
            {
                isLastPlayersActionOnStreetRiver = value;
                RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetRiver));
            }
        }

        /// <summary>
        /// Lazy iterator: nothing runs until the result is enumerated. Cells come out in a fixed
        /// order: preflop facing, preflop rows, flop, turn, river, all-in street, last street,
        /// players on flop. Each cell gets a label and a callback that clears just that criterion
        /// on the object handed to it, through ReportHandDataFilter.ActionFilter.
        /// </summary>
        public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
        {
            if (filter.PreflopActionFacing.Count > 0)
            {
                // Facing actions are localized by looking up each enum name in Properties.Poker,
                // then joined with commas. Clearing assigns an empty list, not null, because the
                // Count checks in this method dereference these lists.
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PreflopActionFacing}: {filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",")}", x => x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<PreflopActionFacing>());
            }
            
            if (filter.PreflopActionRows.Count > 0)
            {
                // Row names use plain ToString, not localization. The "+" suffix comes from this
                // view model's own flag, not from the filter argument, and interpolating null adds
                // nothing. For example, rows A and B with the flag false produce the localized
                // street name followed by ": A,B+"; with the flag true, ": A,B".
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Preflop}: {filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",")}{((IsLastPlayersActionOnStreetPreflop) ? null : "+")}", 
                    x => x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<PreflopActionRows>());
            }
            if (filter.FlopActionRows.Count > 0)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Flop}: {filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",")}{((IsLastPlayersActionOnStreetFlop) ? null : "+")}", 
                    x => x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<PostflopActionRows>());
            }
            if (filter.TurnActionRows.Count > 0)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Turn}: {filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",")}{((IsLastPlayersActionOnStreetTurn) ? null : "+")}",
                    x => x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<PostflopActionRows>());
            }
            if (filter.RiverActionRows.Count > 0)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.River}: {filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",")}{((IsLastPlayersActionOnStreetRiver) ? null : "+")}",
                    x => x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<PostflopActionRows>());
            }

            if (filter.AllInStreet != null)
            {
                // Street values are shown by enum name without localization, and clearing sets the
                // criterion back to null, which this method then skips.
                yield return new ReportFilterCellViewModel($"{Properties.Poker.AllInStreet}: {filter.AllInStreet.Value}", x => x.ReportHandDataFilter.ActionFilter.AllInStreet = null);
            }

            if (filter.LastStreet != null)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.LastStreet}: {filter.LastStreet.Value}", x => x.ReportHandDataFilter.ActionFilter.LastStreet = null);
            }

            if (filter.PlayersCountOnFlop.HasValue)
            {
                // Unlike the streets, the player count is localized by its enum name, through
                // Properties.Common rather than Properties.Poker.
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersCountOnFlop}: {PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString())}",
                    x => x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null);
            }
        }
    }
}
