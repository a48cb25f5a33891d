/*
 * Keeps the report filter in use in step with three sources: the filter editor in the popup,
 * filter files from FileDialog, and the recently used list in LastFiltersDialog. Most routes end
 * in ChangeFilter. It checks the new filter against previousFilter, rebuilds the removable
 * FilterCells, reloads the editor, stores ActiveFilter and pushes a ReportFiltersStateInfo to the
 * observer. Three boolean flags are set around a step and cleared after it, so that closing the
 * popup or rebuilding cells inside that step does not re-enter ApplyFilter or undo the step. A
 * custom filter is in use exactly when ActiveFileFilter is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
    public class ReportFilterStateViewModel : ObservableObject, IActiveReportFilterProvider
    {
        /// <summary>
        /// Receives the full state after each accepted change in ChangeFilter.
        /// </summary>
        private readonly IReportFiltersStateChangedObserver observer;
        /// <summary>
        /// This is the object passed to the constructor. GetState updates this same instance in
        /// place and creates a new one only if it is null.
        /// </summary>
        private ReportFiltersStateInfo filterState;
        /// <summary>
        /// Set only during ResetFilter, so that closing the popup there does not reach ApplyFilter.
        /// </summary>
        private bool isFilterStateInited;
        /// <summary>
        /// Set during ApplyFilter. It blocks re-entry when the popup closes, and it stops
        /// ChangeFilter from reloading the editor with the filter that was just read from it.
        /// </summary>
        private bool isFilterCellsStateInited;
        /// <summary>
        /// Set during RemoveFilterCell so that ChangeFilter keeps the remaining cells instead of
        /// rebuilding them, since the removed cell is already gone.
        /// </summary>
        private bool isStateRestoring;
        /// <summary>
        /// Baseline for the change check in HitsAllHands. It holds a CloneByProto of the last
        /// filter accepted by ChangeFilter, or null once a null filter has been accepted.
        /// </summary>
        private ReportFilter previousFilter;
        private ReportFilterFileInfo activeFileFilter;
        private ReportFilterViewModel reportFilter;
        private ObservableCollection<ReportFilterCellViewModel> filterCells;
        private ReportFilterFileDialogViewModel fileDialog;
        private ReportLastFiltersDialogViewModel lastFiltersDialog;
        private bool isPopupOpened;
        private RelayCommand<ReportFilterCellViewModel> removeFilterCellCommand;

        public ReportFilterStateViewModel(IReportFiltersStateChangedObserver observer, ReportFiltersStateInfo stateInfo)
        {
            this.observer = observer;
            filterState = stateInfo;
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);

            FileDialog = new ReportFilterFileDialogViewModel(this);
            FileDialog.FilterSaved += OnFileFilterModified;
            FileDialog.FilterSavedAs += OnFilterSavedAs;
            FileDialog.FiltersLoaded += OnFiltersLoaded;

            var state = ReportFiltersState.Load(stateInfo);
            // Created before the initial filter is applied, because setting ActiveFileFilter calls
            // LastFiltersDialog.HandleActiveFilterSwitched.
            LastFiltersDialog = new ReportLastFiltersDialogViewModel(state.LastFilters);
            LastFiltersDialog.UserChangedSelectedFilter += OnFileFilterApplied;

            if (state.ActiveFileFilter != null)
                SetActiveFileFilter(state.ActiveFileFilter);
            else
                ChangeFilter(state.CustomFilter);

            // ChangeFilter returns early when its check rejects the stored filter, which leaves
            // ReportFilter null. An example is no stored file plus a null or all-hands custom
            // filter while previousFilter is null. ActiveFilter is then still null, so this step
            // creates the editor over a default ReportFilter.
            if (ReportFilter == null)
                FillReportFilterFromState(ActiveFilter);
        }
        public bool IsCustomFilterSelected => ActiveFileFilter == null;

        public ReportFilterFileInfo ActiveFileFilter
        {
            get => activeFileFilter;
            set
            {
                // Assigning the same instance returns early, so LastFiltersDialog hears only of a
                // real switch. Callers that must notify it anyway call HandleActiveFilterSwitched
                // themselves.
                if (activeFileFilter == value)
                {
                    return;
                }
                activeFileFilter = value;
                RaisePropertyChanged(nameof(ActiveFileFilter));
                OnActiveFilterSwitched(value);
            }
        }

        public ReportFilterViewModel ReportFilter
        {
            get => reportFilter;
            set
            {
                reportFilter = value;
                RaisePropertyChanged(nameof(ReportFilter));
            }
        }

        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get => filterCells;
            set
            {
                filterCells = value;
                RaisePropertyChanged(nameof(FilterCells));
            }
        }

        public ReportFilterFileDialogViewModel FileDialog
        {
            get => fileDialog;
            set
            {
                fileDialog = value;
                RaisePropertyChanged(nameof(FileDialog));
            }
        }

        public ReportLastFiltersDialogViewModel LastFiltersDialog
        {
            get => lastFiltersDialog;
            set
            {
                lastFiltersDialog = value;
                RaisePropertyChanged(nameof(LastFiltersDialog));
            }
        }

        public bool IsPopupOpened
        {
            get => isPopupOpened;
            set
            {
                // PropertyChanged is raised on every set. HandlePopupStateChanged runs only on a
                // real transition, so closing a popup that is already closed applies nothing.
                var changed = isPopupOpened != value;
                isPopupOpened = value;
                RaisePropertyChanged(nameof(IsPopupOpened));
                if (changed)
                {
                    HandlePopupStateChanged(!value, value);
                }
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand over the same handler.
        /// </summary>
        public ICommand ApplyFilterCommand => new RelayCommand(ApplyFilter);
        public ICommand ResetFilterCommand => new RelayCommand(ResetFilter);
        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get => removeFilterCellCommand; set => removeFilterCellCommand = value; }


        /// <summary>
        /// Drops both the file link and the custom filter. The flag is raised first because setting
        /// IsPopupOpened to false would otherwise reach ApplyFilter and apply the editor contents
        /// just before the reset. ChangeFilter(null) proceeds only if previousFilter exists and
        /// does not hit all hands. In that case the cells are cleared, previousFilter and
        /// ActiveFilter become null, and the editor gets a fresh ReportFilter.
        /// </summary>
        private void ResetFilter()
        {
            isFilterStateInited = true;
            IsPopupOpened = false;
            ResetActiveFileFilter();
            isFilterStateInited = false;
        }

        /// <summary>
        /// Reads the editor's model and applies it only if it differs from previousFilter. With the
        /// flag set, closing the popup does not loop back here, and ChangeFilter leaves the editor
        /// alone because the editor is the source. An accepted edit goes through
        /// ResetStateToFilter, which detaches any file filter, so the edited values become a custom
        /// filter.
        /// </summary>
        private void ApplyFilter()
        {
            isFilterCellsStateInited = true;
            IsPopupOpened = false;
            var filter = ReportFilter?.GetModel();
            if (HitsAllHands(filter))
            {
                ResetStateToFilter(filter);
            }
            isFilterCellsStateInited = false;
        }

        /// <summary>
        /// Removes one cell and clears only its criterion. The cell is removed first, and
        /// isStateRestoring stops ChangeFilter from rebuilding the list, so the other cells keep
        /// their instances. The clear action writes the default value into the model read from the
        /// editor. For example, the hour cell sets DatePlayedHourLeft and DatePlayedHourRight back
        /// to 0. If the result equals previousFilter, ChangeFilter returns without notifying the
        /// observer.
        /// </summary>
        private void RemoveFilterCell(ReportFilterCellViewModel item)
        {
            isStateRestoring = true;
            FilterCells.Remove(item);

            ReportFilter defaultFilter = ReportFilter.GetModel();
            item.ClearValueAction(defaultFilter);
            ActiveFileFilter = null;
            // Called directly because the ActiveFileFilter setter skips the notification when the
            // value was already null.
            LastFiltersDialog.HandleActiveFilterSwitched(null);
            ResetStateToFilter(defaultFilter);
            isStateRestoring = false;
        }

        /// <summary>
        /// Opening does nothing. Closing applies the editor contents, unless the close came from
        /// ApplyFilter or ResetFilter, whose flags stop the re-entry.
        /// </summary>
        private void HandlePopupStateChanged(bool wasOpened, bool isOpened)
        {
            if (isOpened)
            {
                return;
            }

            if (isFilterCellsStateInited || isFilterStateInited)
            {
                return;
            }

            ApplyFilter();
        }

        private void OnActiveFilterSwitched(ReportFilterFileInfo activeFileFilter)
        {
            LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
        }

        /// <summary>
        /// A null or empty load is ignored. Otherwise the whole list goes to LastFiltersDialog and
        /// its first entry becomes the active filter.
        /// </summary>
        private void OnFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return;
            }

            LastFiltersDialog.HandleFiltersLoaded(filters);
            SetActiveFileFilter(filters[0]);
        }

        /// <summary>
        /// A rename is reported only when there was a previous path and it differs from the new
        /// one. Setting ActiveFileFilter here only relinks the file. ChangeFilter is not called, so
        /// ActiveFilter, previousFilter and the cells stay as they were.
        /// </summary>
        private void OnFilterSavedAs(ReportFilterSavedAsEventArgs reportFilterSavedAsEventArgs)
        {
            if (reportFilterSavedAsEventArgs.PreviousPath != null && reportFilterSavedAsEventArgs.NewPath != reportFilterSavedAsEventArgs.PreviousPath)
            {
                LastFiltersDialog.HandleFilterFileNameChanged(reportFilterSavedAsEventArgs.ReportFilterFileInfo, reportFilterSavedAsEventArgs.PreviousPath);
            }

            if (ActiveFileFilter == null)
            {
                LastFiltersDialog.HandleActiveFilterSwitched(reportFilterSavedAsEventArgs.ReportFilterFileInfo);
            }
            ActiveFileFilter = reportFilterSavedAsEventArgs.ReportFilterFileInfo;
        }

        /// <summary>
        /// Picking an entry in the recent list is handled like loading that file.
        /// </summary>
        private void OnFileFilterApplied(ReportFilterFileInfo activeFileFilter)
        {
            SetActiveFileFilter(activeFileFilter);
        }

        /// <summary>
        /// Runs after the active file is saved. The file's filter is reapplied only if it differs
        /// from previousFilter. SetActiveFileFilter then finds the same instance already in
        /// ActiveFileFilter, so the setter does nothing and only ChangeFilter runs.
        /// </summary>
        private void ModifyCurrentFileFilter()
        {
            if (HitsAllHands(ActiveFileFilter.Filter))
            {
                SetActiveFileFilter(ActiveFileFilter);
            }
        }

        /// <summary>
        /// ActiveFileFilter is cleared first, so GetState records no file path.
        /// </summary>
        private void ResetActiveFileFilter()
        {
            ActiveFileFilter = null;

            ChangeFilter(null);
        }

        /// <summary>
        /// Used for filters that come from the editor rather than a file. The file link is dropped
        /// before the change is published, so GetState stores the filter as CustomFilter when it
        /// narrows the hands.
        /// </summary>
        private void ResetStateToFilter(ReportFilter filter)
        {
            ActiveFileFilter = null;

            ChangeFilter(filter);
        }
        private void SetActiveFileFilter(ReportFilterFileInfo activeFileFilter, bool changeFilter = true)
        {
            ActiveFileFilter = activeFileFilter;

            // The editor and ActiveFilter receive the CloneByProto result rather than the file's
            // own Filter object. A null file leads to ChangeFilter(null).
            ChangeFilter(activeFileFilter?.Filter.CloneByProto());
        }

        /// <summary>
        /// The editor is created before RestoreState, because CreateFilterCells reads ReportFilter
        /// for the action filter cells. previousFilter stores a CloneByProto result rather than the
        /// object that goes to ActiveFilter and the editor.
        /// </summary>
        private void ChangeFilter(ReportFilter filter)
        {
            if (!HitsAllHands(filter))
            {
                return;
            }

            if (ReportFilter == null)
            {
                FillReportFilterFromState(filter);
            }

            // Skipped during RemoveFilterCell, which has already updated FilterCells itself.
            if (!isStateRestoring)
            {
                RestoreState(filter);
            }
            previousFilter = filter?.CloneByProto();
            ActiveFilter = filter;
            // Skipped during ApplyFilter, where the editor already shows the filter being applied.
            if (!isFilterCellsStateInited)
            {
                FillReportFilterFromState(filter);
            }

            // This call passes true as the second argument, and it is the only call to the
            // observer in the class.
            observer.OnReportFiltersStateChanged(GetState(), true);
        }

        /// <summary>
        /// Returns true when filter should replace the current one. With no previous filter, a null
        /// filter is rejected, and a non-null one is accepted only if its own HitsAllHands is
        /// false. With a previous filter, null is accepted only if the previous one did not hit all
        /// hands, and any other filter is accepted when Equals reports a difference. For example,
        /// with previousFilter null, a default ReportFilter that matches all hands gives false, so
        /// nothing is published.
        /// </summary>
        private bool HitsAllHands(ReportFilter filter)
        {
            if (previousFilter == null)
            {
                if (filter == null)
                {
                    return false;
                }

                return !filter.HitsAllHands();
            }

            if (filter == null)
            {
                return !previousFilter.HitsAllHands();
            }

            return !filter.Equals(previousFilter);
        }

        /// <summary>
        /// A null filter becomes a new default ReportFilter, so the editor always has a model. An
        /// existing editor is reused and is given the filter through both Model and SetModel. Only
        /// the first call creates the view model.
        /// </summary>
        private void FillReportFilterFromState(ReportFilter filter)
        {
            if (filter == null)
            {
                filter = new ReportFilter();
            }

            if (ReportFilter != null)
            {
                ReportFilter.Model = filter;
                ReportFilter.SetModel(filter);
            }
            else
            {
                ReportFilter = new ReportFilterViewModel(filter, true, null);
            }
        }

        /// <summary>
        /// The list is cleared first, so a null filter leaves no cells. The cell iterator is lazy
        /// and is fully enumerated inside AddRange.
        /// </summary>
        private void RestoreState(ReportFilter filter)
        {
            FilterCells.Clear();

            if (filter == null)
            {
                return;
            }

            FilterCells.AddRange(CreateFilterCells(filter));
        }

        /// <summary>
        /// LastFiltersFiles is rebuilt from the recent list's file names on every call.
        /// CustomFilter keeps ActiveFilter only when no file is linked and the filter does not hit
        /// all hands, so a default filter is stored as null. ActiveFilterFile is the linked file's
        /// FileName, or null.
        /// </summary>
        private ReportFiltersStateInfo GetState()
        {
            if (filterState == null)
            {
                filterState = new ReportFiltersStateInfo();
            }

            filterState.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();

            filterState.CustomFilter = ActiveFileFilter == null && ActiveFilter != null && !ActiveFilter.HitsAllHands() ? ActiveFilter : null;
            filterState.ActiveFilterFile = ActiveFilterFilePath;
            return filterState;
        }

        /// <summary>
        /// Set only by ChangeFilter, and null after a reset to no filter.
        /// </summary>
        public ReportFilter ActiveFilter { get; private set; }

        public string ActiveFilterFilePath => ActiveFileFilter?.FileName;

        /// <summary>
        /// Yields one removable cell per criterion that differs from a fresh ReportFilter. Each
        /// cell gets a label and an action that writes that criterion's default back into the
        /// ReportFilter it is handed. Range criteria produce a cell when Overlaps with the default
        /// returns false, nullable ones when they have a value, and flags when they are true.
        /// </summary>
        private IEnumerable<ReportFilterCellViewModel> CreateFilterCells(ReportFilter filter)
        {
            // These defaults serve both for comparison and for restoring, and the clear actions
            // capture these instances.
            var reportFilter = new ReportFilter();
            var defHandFilter = reportFilter.ReportHandDataFilter;
            var defTrnyFilter = reportFilter.TournamentInfoFilter;

            ReportHandDataFilter handFilter = filter.ReportHandDataFilter;
            TournamentInfoFilter trnyFilter = filter.TournamentInfoFilter;

            if (handFilter.Room != defHandFilter.Room)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Room}: {handFilter.Room.Value.FullName()}", x => x.ReportHandDataFilter.Room = defHandFilter.Room);
            }

            if (!handFilter.FishCount.Overlaps(defHandFilter.FishCount))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FishCount}: {handFilter.FishCount.ToStringRounded()}", x => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);
            }

            if (!handFilter.BbAmount.Overlaps(defHandFilter.BbAmount))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.BigBlindSize}: {handFilter.BbAmount.ToStringRounded()}", x => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);
            }

            if (!handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersInHand}: {handFilter.PlayersInHand.ToStringRounded()}", x => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);
            }

            if (!handFilter.TableSize.Overlaps(defHandFilter.TableSize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TableSize}: {handFilter.TableSize.ToStringRounded()}", x => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);
            }

            if (!handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.PopupHudEditor.InitialStacksize}: {handFilter.InitialStacksize.ToStringRounded()}", x => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);
            }

            if (handFilter.DistanceToFish.HasValue)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.DistanceToFish}: {handFilter.DistanceToFish}", x => x.ReportHandDataFilter.DistanceToFish = null);
            }

            if (!handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FishVpip}: {handFilter.MaxFishVpip.ToStringRounded()}", x => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);
            }

            if (!handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.CurrentSessionLengthMinutes}: {handFilter.CurrentSessionLengthMinutes.ToStringRounded()}", x => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);
            }

            // Either hour being nonzero counts as set. For example, 8 and 17 format as
            // 08:00-17:00, and clearing sets both back to 0.
            if (handFilter.DatePlayedHourLeft != 0 || handFilter.DatePlayedHourRight != 0)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.DateTimeHourPlayed}: {handFilter.DatePlayedHourLeft:00}:00-{handFilter.DatePlayedHourRight:00}:00", x => { x.ReportHandDataFilter.DatePlayedHourLeft = 0; x.ReportHandDataFilter.DatePlayedHourRight = 0; });
            }

            if (handFilter.IsZoom)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsZoom, x => x.ReportHandDataFilter.IsZoom = false);
            }

            if (handFilter.IsCap)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsCap, x => x.ReportHandDataFilter.IsCap = false);
            }

            if (handFilter.IsRegularTable)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.RegularTable, x => x.ReportHandDataFilter.IsRegularTable = false);
            }

            if (handFilter.IsLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsLimit, x => x.ReportHandDataFilter.IsLimit = false);
            }

            if (handFilter.IsPotLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsPotLimit, x => x.ReportHandDataFilter.IsPotLimit = false);
            }

            if (handFilter.IsNoLimit)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsNoLimit, x => x.ReportHandDataFilter.IsNoLimit = false);
            }

            if (handFilter.IsHoldem)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsHoldem, x => x.ReportHandDataFilter.IsHoldem = false);
            }

            if (handFilter.IsOmaha)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOmaha, x => x.ReportHandDataFilter.IsOmaha = false);
            }

            // Rebuys are checked on the whole filter through IsRebuysRangeDefault, and the clear
            // action copies the default RebuysRange.
            if (!filter.IsRebuysRangeDefault)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", x => x.RebuysRange = reportFilter.RebuysRange);
            }

            if (handFilter.WentToShowdown.HasValue)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.WentToShowdown}: {handFilter.WentToShowdown.Value}", x => x.ReportHandDataFilter.WentToShowdown = null);
            }

            if (handFilter.SomeonePostedBlindsOutOfQueue)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.BlindPostersOutOfQueue, x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);
            }

            if (handFilter.WonHand)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.WonHand, x => x.ReportHandDataFilter.WonHand = false);
            }

            if (handFilter.IsInPositionFlop)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsInPositionFlop, x => x.ReportHandDataFilter.IsInPositionFlop = false);
            }

            if (handFilter.IsOutOfPositionFlop)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOutOfPositionOnFlop, x => x.ReportHandDataFilter.IsOutOfPositionFlop = false);
            }

            if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Positions}: {handFilter.PlayerPositions.GetDescription()}", x => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);
            }

            if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FirstRaiserPositionLower}: {handFilter.PositionsOfFirstRaiser.GetDescription()}", x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);
            }

            // The label is the range text shortened by CutOverflow with 50, and clearing sets the
            // range to null.
            if (handFilter.PreflopRange != null && !handFilter.PreflopRange.IsEmpty)
            {
                yield return new ReportFilterCellViewModel(handFilter.PreflopRange.ToRangeString().CutOverflow(50), x => x.ReportHandDataFilter.PreflopRange = null);
            }

            // Action filter cells come from the editor's ActionFilter, given this filter's action
            // filter, so ReportFilter must already exist when this runs.
            foreach (var filterCell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handFilter.ActionFilter))
            {
                yield return filterCell;
            }

            // The tournament criteria follow, compared with the defaults of TournamentInfoFilter.
            if (!trnyFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.BuyIn}: {trnyFilter.BuyIn.ToStringRounded()}", x => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);
            }

            if (trnyFilter.Room != defTrnyFilter.Room)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Room}: {trnyFilter.Room.Value.FullName()}", x => x.TournamentInfoFilter.Room = defTrnyFilter.Room);
            }

            if (!trnyFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.InitialTrnyStacksizeInBb}: {trnyFilter.InitialStacksizeInBb.ToStringRounded()}", x => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);
            }

            if (!trnyFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TotalPlayerInTrny}: {trnyFilter.TotalPlayers.ToStringRounded()}", x => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);
            }

            if (!trnyFilter.TableSize.Overlaps(defTrnyFilter.TableSize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TableSize}: {trnyFilter.TableSize.ToStringRounded()}", x => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);
            }

            if (trnyFilter.HasBounty)
            {
                yield return new ReportFilterCellViewModel(Properties.Poker.HasBounty, x => x.TournamentInfoFilter.HasBounty = false);
            }
        }

        /// <summary>
        /// Ignores a null argument and saves of any file other than the active one, matched by
        /// reference.
        /// </summary>
        private void OnFileFilterModified(ReportFilterFileInfo fileFilter)
        {
            if (fileFilter == null || fileFilter != ActiveFileFilter)
            {
                return;
            }

            ModifyCurrentFileFilter();
        }
    }
}
