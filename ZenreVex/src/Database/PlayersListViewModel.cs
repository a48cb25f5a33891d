/*
 * Keeps a players list panel with two lists: a filtered, optionally sorted list of all players,
 * and a separate list of nickname search results. Both lists are built off the UI thread and shown
 * by swapping in new ListCollectionView instances. The mode (cash or tournaments) and both filters
 * are read from and saved to ConfigPlayersList; FilterFunc picks the filter for the current mode
 * and UpdateFilteredPlayersAsync applies it. Import events are sent to the dispatcher and either
 * rebuild the list at once while it is empty or small, or only raise IsRefreshRequired. A one-slot
 * semaphore makes rebuilds run one at a time, and _isProcessingStatiscsCleared stops rebuilds
 * while the lists are being cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Database
{
	/// <summary>
	/// Passes itself to the SearchBoxViewModel it creates, as the ISearchBoxObserver whose
	/// OnSearchStarted, OnSearchedTextChanged and OnSearchCompleted drive the search list.
	/// </summary>
	public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
	{
		#region Fields

		/// <summary>
		/// Replaced at the start of each rebuild, so Cancel in ClearPlayers reaches only the most
		/// recent one; the worker loop checks it once per player.
		/// </summary>
		private CancellationTokenSource _ctSource;
		private PlayersRepository _playersRepository;
		private PlayersBaseStatsRepository _playerBaseStatsRepository;
		private PlayerNotesProvider _playerNotesProvider;
		public static int MaxPlayersToShow = 200;
		/// <summary>
		/// True only while ClearPlayers runs; filter handlers and rebuilds that see it return
		/// early, so the filter resets done there start no rebuild.
		/// </summary>
		public bool _isProcessingStatiscsCleared;

		private ObservableCollection<PlayerInListViewModel> _filteredPlayers;
		private ListCollectionView _playersView;
		private ObservableCollection<PlayerInListViewModel> _foundPlayers;
		private ListCollectionView _foundPlayersView;
		private SearchBoxViewModel _searchBox;
		private int _playersCount;
		private bool _hasPlayers;

		private bool _isSearching;
		private bool _isUpdatingPlayers;
		private bool _isRefreshRequired;

		private PlayersCashFilterViewModel _cashFilter;
		private PlayersTournamentsFilterViewModel _tournamentsFilter;
		private bool _isInCashMode;
		private string _sortingColumnId;
		private bool _isExpanded;
		private bool _toSortInUIThread;

		private ICommand _openPlayersPopupCommand;
		private ICommand _refreshCommand;

		/// <summary>
		/// Initial and maximum count of 1, so it works as an async lock around the whole rebuild; a
		/// second call waits until the first releases it in the finally block.
		/// </summary>
		private SemaphoreSlim _colSemaphore;

		#endregion Fields

		#region Constructor

		public PlayersListViewModel()
		{
			_playersRepository = Workflow.Get<PlayersRepository>();
			_playerBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			_playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
			_colSemaphore = new SemaphoreSlim(1, 1);
			_isExpanded = ConfigPlayersList.I.IsExpanded;
			// A saved choice wins; when none was ever saved, the mode follows whichever hand type
			// the repository has more of. Setting IsInCashMode also sets SortingColumnId.
			IsInCashMode = ConfigPlayersList.I.IsCashSelected ?? _playersRepository.CashHandsMoreThanTournaments;
			SearchBox = new SearchBoxViewModel(this);
			RefreshCommand = new RelayCommand(RefreshExecute);
			CashFilter = new PlayersCashFilterViewModel(ConfigPlayersList.I.PlayersCashFilter, CashFilterChanged);
			TournamentsFiter = new PlayersTournamentsFilterViewModel(ConfigPlayersList.I.PlayersTournamentsFilter, TournamentsFilterChanged);

			// Imports publish on their own threads; the handlers that don't go to the UI thread
			// themselves are sent there.
			Workflow.EventAggregator.GetEvent<PlayersUpdated>().Subscribe(PlayersUpdated);
			Workflow.EventAggregator.GetEvent<NewPlayersAdded>().Subscribe(NewPlayersAdded);
			Workflow.EventAggregator.GetEvent<NewProcessedHandAdded>().Subscribe(NewProcessedHandAdded);
			Workflow.EventAggregator.GetEvent<HandsProcessed>().Subscribe(x => DispatcherHelper.Invoke(() => OnHandsProcessed(x)));
			Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(x => DispatcherHelper.Invoke(() => OnNewProcessedHand(x)));
			Workflow.EventAggregator.GetEvent<Import.TournamentSummaryAutoImported>().Subscribe(x => DispatcherHelper.Invoke(() => OnSessionProcessFinished(x)));
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// The setter raises no notification; the UI sees new contents through FilteredPlayersView,
		/// which is replaced right after this is assigned.
		/// </summary>
		public ObservableCollection<PlayerInListViewModel> FilteredPlayers
		{
			get { return _filteredPlayers; }
			set { _filteredPlayers = value; }
		}

		public ListCollectionView FilteredPlayersView
		{
			get { return _playersView; }
			set
			{
				_playersView = value;
				RaisePropertyChanged(nameof(FilteredPlayersView));
			}
		}

		public ObservableCollection<PlayerInListViewModel> FoundPlayers
		{
			get { return _foundPlayers; }
			set { _foundPlayers = value; }
		}

		public ListCollectionView FoundPlayersView
		{
			get { return _foundPlayersView; }
			set
			{
				_foundPlayersView = value;
				RaisePropertyChanged(nameof(FoundPlayersView));
			}
		}

		public SearchBoxViewModel SearchBox
		{
			get { return _searchBox; }
			set
			{
				_searchBox = value;
				RaisePropertyChanged(nameof(SearchBox));
			}
		}

		public int PlayersCount
		{
			get { return _playersCount; }
			set
			{
				_playersCount = value;
				// HasPlayers is recomputed on every assignment, so setting 0 here makes it false.
				HasPlayers = PlayersCount > 0;
				RaisePropertyChanged(nameof(PlayersCount));
			}
		}

		public bool HasPlayers
		{
			get { return _hasPlayers; }
			set
			{
				_hasPlayers = value;
				RaisePropertyChanged(nameof(HasPlayers));
			}
		}

		
		public bool IsSearching
		{
			get
			{
				return _isSearching;
			}
			set
			{
				_isSearching = value; 
				RaisePropertyChanged(nameof(IsSearching));
			}
		}

		public bool IsUpdatingPlayers { get { return _isUpdatingPlayers; } set { _isUpdatingPlayers = value; RaisePropertyChanged(nameof(IsUpdatingPlayers)); } }

		public bool IsRefreshRequired
		{
			get { return _isRefreshRequired; }
			set
			{
				_isRefreshRequired = value; 
				RaisePropertyChanged(nameof(IsRefreshRequired));
			}
		}

		public PlayersCashFilterViewModel CashFilter { get { return _cashFilter; } set { _cashFilter = value; RaisePropertyChanged(nameof(CashFilter)); } }
		public PlayersTournamentsFilterViewModel TournamentsFiter { get { return _tournamentsFilter; } set { _tournamentsFilter = value; RaisePropertyChanged(nameof(TournamentsFiter)); } }

		public bool IsInCashMode
		{
			get { return _isInCashMode; }
			set
			{
				_isInCashMode = value;
				RaisePropertyChanged(nameof(IsInCashMode));
				// The sort column becomes the hands count of the chosen mode, the same key
				// UpdateFilteredPlayersAsync sorts by when toSort is set.
				SortingColumnId = value ? "HandsCash" : "HandsTournaments";
			}
		}

		public string SortingColumnId
		{
			get { return _sortingColumnId; }
			set
			{
				_sortingColumnId = value;
				DispatcherHelper.InvokeIfNotSTA(
					() => RaisePropertyChanged(nameof(SortingColumnId)),
					DispatcherPriority.Normal
				);
			}
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				// The config is saved only on a real change, but the notification is raised every
				// time, so a binding that sets the same value still gets refreshed.
				if (_isExpanded != value)
				{
					_isExpanded = value;

					ConfigPlayersList.I.IsExpanded = value;
					ConfigPlayersList.I.Save();
				}

				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		/// <summary>
		/// A sorted rebuild sets this false before the new view is assigned and true after it, so
		/// anything bound to it sees a change once the view is in place.
		/// </summary>
		public bool ToSortInUIThread { get { return _toSortInUIThread; } set { _toSortInUIThread = value; RaisePropertyChanged(nameof(ToSortInUIThread)); } }

		/// <summary>
		/// A new RelayCommand is built on each get; canExecute disables it while cash mode is
		/// already on.
		/// </summary>
		public ICommand SwitchToCashModeCommand
		{
			get
			{
				return new RelayCommand(
					execute: () =>
					{
						IsInCashMode = true;
						ConfigPlayersList.I.IsCashSelected = true;
						ConfigPlayersList.I.Save();

						// Rebuilds only when a filter is non-default; with both default,
						// FilterFunc is null in either mode, so the same players pass and only the
						// sort column changes.
						if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
							UpdateFilteredPlayersAsync(FilterFunc, true);
					},
					canExecute: () =>
					{
						return !IsInCashMode;
					}
				);
			}
		}

		/// <summary>
		/// A new command is built on each get; the statistics cache is read on a worker task so the
		/// UI thread is not held during the lookup.
		/// </summary>
		public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
		{
			get
			{
				return new RelayCommand<PlayerInListViewModel>(
				execute: async (player) =>
				{
					LogSessions.UserActions.LogMessage("User opens main popup from players' list \"{0}\", {1}", player.Nickname, player.Room);
					var psd = await Task.Factory.StartNew(() => Workflow.Get<PsdCache>().GetPsd(player.Nickname.ToNicknameRoom(player.Room)));
					// A player with no cached statistics opens no popup instead of an empty
					// popup.
					if (psd == null) return;

					// Tries the major game type of the current mode first and falls back to the
					// opposite mode when that gives null.
					var majorGameType = psd.GetMajorGameType(IsInCashMode) ?? psd.GetMajorGameType(!IsInCashMode);
					// IsPreflopChartsRestricted is false only when the license answer, its
					// subscription info and IsSymmetric are all present and IsSymmetric is true; a
					// null anywhere in the chain gives true.
					StatisticsViewContext viewContext = new StatisticsViewContext { IsOpenedFromPlayersList = true, IsPreflopChartsRestricted = !LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric ?? true };
					StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, majorGameType, viewContext, null, psd, false);
				});
			}
		}

		public ICommand OpenPlayersPopupCommand
		{
			get { return _openPlayersPopupCommand; }
			set { _openPlayersPopupCommand = value; }
		}

		public ICommand RefreshCommand
		{
			get { return _refreshCommand; }
			set { _refreshCommand = value; }
		}

		public ICommand SwitchToTrnyModeCommand
		{
			get
			{
				return new RelayCommand(
					execute: () =>
					{
						IsInCashMode = false;
						ConfigPlayersList.I.IsCashSelected = false;
						ConfigPlayersList.I.Save();

						if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() || !ConfigPlayersList.I.PlayersCashFilter.IsDefault())
							UpdateFilteredPlayersAsync(FilterFunc, true);
					},
					canExecute: () =>
					{
						return IsInCashMode;
					}
				);
			}
		}

		/// <summary>
		/// Returns null when the current mode's filter is default, which UpdateFilteredPlayersAsync
		/// treats as keep every player. The lambda reads ConfigPlayersList on each call, so it uses
		/// whatever filter is saved when it runs.
		/// </summary>
		private Func<PlayerInListViewModel, bool> FilterFunc
		{
			get
			{
				if (IsInCashMode)
				{
					if (!ConfigPlayersList.I.PlayersCashFilter.IsDefault())
						return x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter);
				}
				else
				{
					if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault())
						return x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter);
				}

				return null;
			}
		}

		/// <summary>
		/// Clears any search and rebuilds with the current mode's filter but no sort; the rebuild
		/// is not awaited, so IsRefreshRequired is cleared as soon as the rebuild starts.
		/// </summary>
		public async void RefreshExecute()
		{
			IsSearching = false;
			SearchBox.SearchedText = null;
			UpdateFilteredPlayersAsync(FilterFunc);
			IsRefreshRequired = false;
		}

		#endregion Properties

		#region Methods

		private void OnTournamentsFilterChanged(PlayersTournametnsFilter value)
		{
			PlayersTournametnsFilter filter = value;

			{
				LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");

				ConfigPlayersList.I.PlayersTournamentsFilter = filter;
				ConfigPlayersList.I.Save();
			}

			// The filter is saved whatever the mode, but the list is rebuilt only in tournament
			// mode and when no clear is running.
			if (IsInCashMode || _isProcessingStatiscsCleared)
				{ LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged"); return; }

			// A default filter passes null, so every player is kept.
			UpdateFilteredPlayersAsync(filter.IsDefault() ? null : x => x.HitsFilter(filter));
			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
		}

		private void OnCashFilterChanged(PlayersCashFilter value)
		{
			PlayersCashFilter filter = value;

			{
				LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");

				ConfigPlayersList.I.PlayersCashFilter = filter;
				ConfigPlayersList.I.Save();
			}

			// Same as the tournament handler, with the mode test reversed: rebuilds only in cash
			// mode.
			if (_isProcessingStatiscsCleared || !IsInCashMode)
				{ LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged"); return; }

			UpdateFilteredPlayersAsync(filter.IsDefault() ? null : x => x.HitsFilter(filter));
			LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
		}

		private async void UpdateFilteredPlayersAsync(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
		{
			LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
			// Logs a stack trace on each call, to record which event or command started the
			// rebuild.
			LogSessions.Main.LogStackTrace("StackTrace", new StackTrace());

			// This test is made before waiting; it is repeated after the semaphore is taken,
			// because a clear may have started during the wait.
			if (_isProcessingStatiscsCleared)
			{
				LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
				return;
			}

			await _colSemaphore.WaitAsync();
			try
			{
				// These returns run inside try, so the finally block still releases the semaphore;
				// IsUpdatingPlayers has not been set yet on these paths.
				if (!_playersRepository.IsLoaded)
					return;

				if (!_playerBaseStatsRepository.IsLoaded || _isProcessingStatiscsCleared)
					return;

				IsUpdatingPlayers = true;
				_ctSource = new CancellationTokenSource();

				#region temp values

				// Runs on a worker task: fresh view models are built from the repository,
				// filtered, and sorted with the key set to the negated hands count of the current
				// mode. For example, 500 and 40 hands give keys -500 and -40, so larger counts get
				// smaller keys.
				ObservableCollection<PlayerInListViewModel> tempFilteredPlayers = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(() =>
				{
					List<PlayerInListViewModel> list = new List<PlayerInListViewModel>();

					foreach (var item in GetAllPlayerViewModels())
					{
						// A cancel ends the loop and keeps a partial list, which the test after
						// the task then throws away.
						if (_ctSource.IsCancellationRequested)
							break;

						if(filterFunc == null || filterFunc(item))
							list.Add(item);
					}

					if (toSort)
					{
						if (IsInCashMode)
							list.SortBy(x => -(x.HandsData.WinningsSummary.CashWinData.HandsCount));
						else
							list.SortBy(x => -(x.HandsData.WinningsSummary.TournamentsWinData.HandsCount));
					}

					return list.ToObservableCollection();
				});
				#endregion temp values

				// A cancelled or cleared run assigns nothing, so the previous lists and views stay
				// on screen.
				if (_ctSource.IsCancellationRequested || _isProcessingStatiscsCleared)
				{
					IsUpdatingPlayers = false;
					return;
				}
				
				#region refresh
				
				FilteredPlayers = tempFilteredPlayers;

				if (toSort)
					ToSortInUIThread = false;

				// When the repository reports no players, an empty view is shown even if the built
				// list has items.
				if (_playersRepository.GetPlayersCount() > 0)
				{
					LogSessions.Main.LogMessage($"Setting FilteredPlayersView. Count = {FilteredPlayers.Count}");
					FilteredPlayersView = new ListCollectionView(FilteredPlayers);
				}
				else
				{
					LogSessions.Main.LogMessage($"Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = {FilteredPlayers.Count}");
					FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
				}

				if (toSort)
					ToSortInUIThread = true;

				// Takes the repository total, not the filtered count: 300 players in the
				// repository with 12 passing the filter gives 300.
				PlayersCount = _playersRepository.PlayersCount;

				IsUpdatingPlayers = false;
				#endregion refresh
			}
			finally
			{
				_colSemaphore.Release();
				LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
			}
		}

		private IEnumerable<PlayerInListViewModel> GetAllPlayerViewModels()
		{
			// Builds new view models on each call, so no instance is shared between rebuilds or
			// with search results.
			return GeneratePlayerList(_playersRepository.GetAllPlayers());
		}

		private IEnumerable<PlayerInListViewModel> GeneratePlayerList(IEnumerable<PlayerHandsData> datas)
		{
			// The Select is lazy: the base stats lookup by nickname and room happens only when the
			// caller enumerates the sequence, which here is inside the worker tasks.
			return datas.Select(x => new PlayerInListViewModel(x, _playerBaseStatsRepository.Get(x.Player.Nickname, x.Player.Room), false));
		}

		public void OnSearchStarted()
		{
			IsSearching = true;
		}

		public void OnSearchCompleted()
		{
			IsSearching = false;
		}

		/// <summary>
		/// Search results ignore the mode and its filter, and the int.MaxValue limit keeps every
		/// nickname match. IsUpdatingPlayers is reset in finally even if the search throws.
		/// </summary>
		public async void OnSearchedTextChanged(string searchedText)
		{
			try
			{
				IsUpdatingPlayers = true;
				ObservableCollection<PlayerInListViewModel> players = await Task<ObservableCollection<PlayerInListViewModel>>.Factory.StartNew(
					() =>GeneratePlayerList(SearchHelper.SearchByContain(searchedText, _playersRepository.GetAllPlayers(), x => x.Player.Nickname, int.MaxValue)).ToObservableCollection()
				);

				FoundPlayers = players;
				FoundPlayersView = new ListCollectionView(FoundPlayers);
			}
			finally
			{
				IsUpdatingPlayers = false;
			}
		}

		/// <summary>
		/// Cancels any running rebuild, drops both lists and views, and resets the count and both
		/// filters. The flag is set during these steps, so the filter resets start no rebuild; it
		/// is cleared at the end.
		/// </summary>
		private void ClearPlayers()
		{
			_isProcessingStatiscsCleared = true;

			_ctSource?.Cancel();
			FoundPlayers = null;
			FoundPlayersView = null;

			FilteredPlayers = null;
			FilteredPlayersView = null;
			IsSearching = false;
			PlayersCount = 0;
			CashFilter.ResetExecute();
			TournamentsFiter.ResetExecute();
			_isProcessingStatiscsCleared = false;
		}

		/// <summary>
		/// The handler is posted to the dispatcher, so the mode change and rebuild run on the UI
		/// thread.
		/// </summary>
		private void PlayersUpdated(object sender)
		{
			DispatcherHelper.Invoke(
				() => StartRefreshTimer(),
				DispatcherPriority.Normal
			);
		}

		private void StartRefreshTimer()
		{
			// The mode is re-read because the repository's cash and tournament totals may have
			// changed since startup.
			IsInCashMode = ConfigPlayersList.I.IsCashSelected ?? _playersRepository.CashHandsMoreThanTournaments;

			UpdateFilteredPlayersAsync(FilterFunc, true);
		}

		private void NewPlayersAdded(int p)
		{
			DispatcherHelper.Invoke(
				() => UpdateFilteredPlayersAsync(FilterFunc, true),
				DispatcherPriority.Normal
			);
		}

		private void OnStatisticsCleared(object sender)
		{
			ClearPlayers();
		}

		private void NewProcessedHandAdded(PlayerHandsData obj)
		{
			// The flag is tested before dispatching, so repeated hands make no dispatcher call
			// once it is already set.
			if(!IsRefreshRequired)
				DispatcherHelper.Invoke(() => IsRefreshRequired = true, DispatcherPriority.Normal);
		}

		private void CashFilterChanged(PlayersCashFilter filter)
		{
			// The filter view model may call back on any thread; saving and rebuilding run on the
			// dispatcher.
			DispatcherHelper.Invoke(() => OnCashFilterChanged(filter), DispatcherPriority.Normal);
		}

		private void TournamentsFilterChanged(PlayersTournametnsFilter filter)
		{
			DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(filter), DispatcherPriority.Normal);
		}

		private void OnHandsProcessed(int count)
		{
			// Acts only while the list is empty and no rebuild is running, and only when a batch
			// with a positive count has been processed. The saved mode choice is ignored here: the
			// mode with more hands wins, and a tie (for example 0 and 0) gives tournaments.
			if (PlayersCount == 0)
			{
				if (IsUpdatingPlayers || count <= 0)
					return;

				IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
				UpdateFilteredPlayersAsync(FilterFunc, true);
				IsRefreshRequired = false;
			}
		}

		private void OnNewProcessedHand(Hand hand)
		{
			// While fewer than 20 players are counted (the repository total), each auto-imported
			// hand rebuilds at once. At 20 or more this handler does nothing, and the list waits
			// for RefreshCommand.
			if (PlayersCount < 20 && !IsUpdatingPlayers)
			{
				IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
				UpdateFilteredPlayersAsync(FilterFunc, true);
				IsRefreshRequired = false;
			}
		}

		private void OnSessionProcessFinished(TournamentSummaryParseData data)
		{
			// Same threshold as for imported hands, but the mode is left as it is.
			if (PlayersCount < 20 && !IsUpdatingPlayers)
			{
				UpdateFilteredPlayersAsync(FilterFunc, true);
				IsRefreshRequired = false;
			}
		}

		#endregion Methods
	}
}
