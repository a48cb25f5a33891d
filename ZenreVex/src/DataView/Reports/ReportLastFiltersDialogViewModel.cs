/*
 * Keeps a most-recent-first list of report filter view models, capped by a configured maximum. It
 * tracks which filter is active and lets the user step or jump between filters. Outside code
 * reports switches through HandleActiveFilterSwitched, which moves the filter to the front and
 * trims the list. User navigation sets ActiveFilter and then raises UserChangedSelectedFilter.
 * During that event _filterSwitchSilenceCallbacks is set, so a re-entrant
 * HandleActiveFilterSwitched call is ignored rather than reordering the list. Setting ActiveFilter
 * refreshes the IsSelected flags and the cached index.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Observable object
    /// Contains observable collection of LastFilters
    /// Contains active (current) filter
    /// Contains navigation button commands
    /// </summary>
    public class ReportLastFiltersDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Cached position of ActiveFilter in LastFilters, or null when nothing is active. It is
        /// recomputed on each switch and read by the next and previous steps.
        /// </summary>
        private int? _activeFilterIndex;
        private Action<ReportFilterFileInfo> _activeFilterSwitched;
        private bool _filterSwitchSilenceCallbacks = false;
        private ObservableCollection<ReportFilterFileInfoViewModel> _lastFilters;
        private ReportFilterFileInfoViewModel _activeFilter;
        private bool _containsMultipleFilters;
        private ICommand _nextFilterCommand;
        private ICommand _previousFilterCommand;
        private RelayCommand<ReportFilterFileInfoViewModel> _activateFilterCommand;

        /// <summary>
        /// A null list leaves LastFilters empty with no active filter, while the commands are still
        /// created.
        /// </summary>
        public ReportLastFiltersDialogViewModel(List<ReportFilterFileInfo> lastFilters)
        {
            LastFilters = new ObservableCollection<ReportFilterFileInfoViewModel>();
            NextFilterCommand = new RelayCommand(SwitchToNextFilter);
            PreviousFilterCommand = new RelayCommand(SwitchToPreviousFilter);
            ActivateFilterCommand = new RelayCommand<ReportFilterFileInfoViewModel>(SwitchToFilter);
            if (lastFilters != null)
                HandleFiltersLoaded(lastFilters);
        }

        public int MaxLastFiltersCount
        {
            get { return ConfigReports.I.MaxLastFiltersCount; }
            // Each assignment writes the shared ConfigReports instance and saves it immediately.
            set
            {
                ConfigReports.I.MaxLastFiltersCount = value;
                ConfigReports.I.Save();
            }
        }

        /// <summary>
        /// Handlers go into _activeFilterSwitched, which only the user navigation methods invoke.
        /// HandleActiveFilterSwitched never raises it.
        /// </summary>
        public event Action<ReportFilterFileInfo> UserChangedSelectedFilter
        {
            add { _activeFilterSwitched += value; }
            remove { _activeFilterSwitched -= value; }
        }

        public ObservableCollection<ReportFilterFileInfoViewModel> LastFilters
        {
            get { return _lastFilters; }
            set
            {
                _lastFilters = value; RaisePropertyChanged("LastFilters");
            }
        }

        public ReportFilterFileInfoViewModel ActiveFilter
        {
            get { return _activeFilter; }
            set
            {
                // Assigning the instance that is already active does nothing, so IsSelected flags
                // and the index stay as they are.
                if (_activeFilter == value) return;
                var prevfilter = _activeFilter;
                _activeFilter = value;
                // update selection and index for the new value
                if (_activeFilter != prevfilter) OnFilterSwitched(prevfilter, value);
            }
        }
        

        public bool ContainsMultipleFilters
        {
            get { return _containsMultipleFilters; }
            set
            {
                _containsMultipleFilters = value;
                RaisePropertyChanged("ContainsMultipleFilters");
            } 
        }

        public ICommand NextFilterCommand
        {
            get { return _nextFilterCommand; }
            set
            {
                _nextFilterCommand = value;
            }
        }

        public ICommand PreviousFilterCommand
        {
            get { return _previousFilterCommand; }
            set
            {
                _previousFilterCommand = value;
            }
        }

        public RelayCommand<ReportFilterFileInfoViewModel> ActivateFilterCommand
        {
            get { return _activateFilterCommand; }
            set { _activateFilterCommand = value; }
        }

        private void SwitchToPreviousFilter()
        {
            // Requires a known index above 0, so with no active filter nothing happens. Example:
            // index 2 activates item 1.
            if (LastFilters.Count > 0 && _activeFilterIndex.HasValue && _activeFilterIndex > 0)
            {
                _filterSwitchSilenceCallbacks = true;
                ActiveFilter = LastFilters[_activeFilterIndex.Value - 1];
                _activeFilterSwitched?.Invoke(ActiveFilter.Model);
            }
            _filterSwitchSilenceCallbacks = false;
        }

        private void SwitchToNextFilter()
        {
            _filterSwitchSilenceCallbacks = true;
            // With no active filter, (null + 1) is null and ?? 0 picks the first item. Example:
            // with 3 items, index 1 moves to 2, while index 2 stays because 3 > 3 fails.
            if (LastFilters.Count > 0 && (!_activeFilterIndex.HasValue || LastFilters.Count > _activeFilterIndex.Value + 1))
            {
                ActiveFilter = LastFilters[(_activeFilterIndex + 1) ?? 0];

                // callback
                _activeFilterSwitched?.Invoke(ActiveFilter.Model);
            }

            _filterSwitchSilenceCallbacks = false;
        }

        private void SwitchToFilter(ReportFilterFileInfoViewModel filter)
        {
            _filterSwitchSilenceCallbacks = true;
            ActiveFilter = filter;
            // The event fires even when the chosen filter was already active, since only the
            // setter skips same-instance assignments.
            _activeFilterSwitched?.Invoke(ActiveFilter.Model);
            _filterSwitchSilenceCallbacks = false;
        }

        public void HandleActiveFilterSwitched(ReportFilterFileInfo filter)
        {
            if (_filterSwitchSilenceCallbacks) return;
            // Null clears the selection but leaves the list unchanged.
            if (filter == null)
            {
                ActiveFilter = null;
                return;
            }

            // Removes any view model whose Model equals this filter, then inserts a fresh one at
            // index 0, so each filter appears once and moves to the front. Example: [A,B,C]
            // switched to C becomes [C,A,B]. ActiveFilter is assigned after insertion, so its
            // cached index is 0.
            DowngradeFilterToFirstPlace(filter);
           
            ActiveFilter = AddFilterViewModelToLastFilters(filter);
            // Trims only after insertion; the surplus passed to RemoveLast is Count minus the
            // maximum. Example: max 3 with 4 entries removes 1.
            TruncateLastFilters();
        }

        public void HandleFilterFileNameChanged(ReportFilterFileInfo filter, string previousPath)
        {
            // find filter that contains previous path
            var profile = GetViewModelByFilterFilePath(previousPath);
            // The lookup uses previousPath because entries still carry the old file name. If
            // nothing matches, nothing changes.
            profile?.OnModelChanged(filter);
        }

        public void HandleFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            // if there are more filters then config entry allows, increase it so all filters can be loaded
            if (filters.Count > MaxLastFiltersCount)
            {
                // Raising the maximum also saves it to config, so no truncation is needed while
                // loading.
                MaxLastFiltersCount = filters.Count;
            }

            // Copies and reverses so that inserting each at index 0 restores the caller's order
            // without touching their list. Example: [A,B,C] is processed C, B, A and ends as
            // [A,B,C]. For duplicates, the earliest occurrence keeps its place.
            var filtersCopy = filters.ToList();
            filtersCopy.Reverse();

            filtersCopy.ForEach(filter =>
            {
                DowngradeFilterToFirstPlace(filter);  
                AddFilterViewModelToLastFilters(filter);
            });
        }

        private void OnFilterSwitched(ReportFilterFileInfoViewModel previousFilter, ReportFilterFileInfoViewModel newFilter)
        {
            // deactivate other profiles
            LastFilters.ForEach(x => x.IsSelected = false);

            // activate the current profile
            if (newFilter != null)
            {
                newFilter.IsSelected = true;
            }

            // IndexOf gives -1 if the new filter is not in LastFilters.
            _activeFilterIndex = newFilter == null ? (int?)null : LastFilters.IndexOf(newFilter);
        }

        private ReportFilterFileInfoViewModel GetViewModelByFilter(ReportFilterFileInfo filter)
        {
            // The static Equals tolerates a null model and uses the model's own Equals override.
            return LastFilters.FirstOrDefault(x => Equals(x.Model, filter));
        }
        private ReportFilterFileInfoViewModel GetViewModelByFilterFilePath(string filterFilePath)
        {
            return LastFilters.FirstOrDefault(x => x.FileName == filterFilePath);
        }

        private ReportFilterFileInfoViewModel AddFilterToLastFilters(ReportFilterFileInfo filter)
        {
            // Passes the current count as the index, appending at the end instead of the default
            // front.
            return AddFilterViewModelToLastFilters(filter, LastFilters.Count);
        }

        private ReportFilterFileInfoViewModel AddFilterViewModelToLastFilters(ReportFilterFileInfo filter, int index = 0)
        {
            var newProfile = new ReportFilterFileInfoViewModel(filter);
            // The default index 0 keeps the newest entry first.
            LastFilters.Insert(index, newProfile);
            return newProfile;
        }

        private void TruncateLastFilters()
        {
            if (LastFilters.Count > MaxLastFiltersCount)
                LastFilters.RemoveLast(LastFilters.Count - MaxLastFiltersCount);
        }

        /// <summary>
        /// Removes filter from last filters, if it exists, so it can be put to first place
        /// </summary>
        private bool DowngradeFilterToFirstPlace(ReportFilterFileInfo filter)
        {
            var lastFilter = GetViewModelByFilter(filter);
            // Returns false when the filter is not listed, leaving LastFilters unchanged.
            if (lastFilter == null) return false;

            LastFilters.Remove(lastFilter);
            return true;
        }


        /// <summary>
        /// returns true, if there are at least 2 filters and active filter is not first
        /// </summary>
        private bool IsPreviousFilterAvailable()
        {
            // A null index makes the lifted comparison false, so no active filter means no
            // previous filter.
            return LastFilters.Count > 1 && _activeFilterIndex > 0;
        }

        /// <summary>
        /// returns true, if there are at least 2 filters and active filter is not last
        /// </summary>
        private bool IsNextFilterAvailable()
        {
            // A null index counts as having a next filter, because stepping forward then starts at
            // item 0.
            return LastFilters.Count > 1 && (_activeFilterIndex == null || LastFilters.Count > _activeFilterIndex + 1);
        }

        private void OnLastFiltersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // True once two or more filters are listed.
            ContainsMultipleFilters = LastFilters.Count > 1;
        }
    }
}
