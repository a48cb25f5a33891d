/*
 * Runs a sessions window that shows either cash or tournament sessions for a chosen player or
 * alias over a date range. The constructor builds both session view models from the date range and
 * mode saved in ConfigSessions.I. Picking a player or alias loads player statistics data, gives it
 * to both session models and then loads only the selected one. Changing the date range or the mode
 * marks models as not loaded and reloads the selected model, saving the choice to ConfigSessions.I
 * along the way.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : ObservableObject, IPlayerDialogObserver, IDisposable
    {
        private PlayersRepository playersRepository;
        private ReportDateRangeViewModel dateRange;
        private CashSessionsViewModel cashSessions;
        private TournamentSessionsViewModel tournamentSessions;
        private PlayerDialogViewModel playerDialog;
        private NavigationMenuViewModel navigationMenu;
        private bool isLoading;
        private bool isTourneysMode;

        public SessionsWindowViewModel()
        {
            CashSessions = new CashSessionsViewModel { ReportDateRange = ConfigSessions.I.DateRange };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = ConfigSessions.I.DateRange };
            DateRange = new ReportDateRangeViewModel(ConfigSessions.I.DateRange, DateRangeChangedAsync);
            PlayerDialog = new PlayerDialogViewModel(this);
            // Sets the field rather than the property, so no load or config save runs during
            // construction.
            isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;
        }

        public ReportDateRangeViewModel DateRange
        {
            get => dateRange;
            set
            {
                dateRange = value;
                RaisePropertyChanged(nameof(DateRange));
            }
        }

        public CashSessionsViewModel CashSessions
        {
            get => cashSessions;
            set
            {
                cashSessions = value;
                RaisePropertyChanged(nameof(CashSessions));
            }
        }

        public TournamentSessionsViewModel TournamentSessions
        {
            get => tournamentSessions;
            set
            {
                tournamentSessions = value;
                RaisePropertyChanged(nameof(TournamentSessions));
            }
        }

        public PlayerDialogViewModel PlayerDialog
        {
            get => playerDialog;
            set
            {
                playerDialog = value;
                RaisePropertyChanged(nameof(PlayerDialog));
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get => navigationMenu;
            set
            {
                navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsTourneysMode
        {
            get => isTourneysMode;
            set
            {
                // Skips the reload and config save when the mode is set to the value it already
                // has.
                if (isTourneysMode != value)
                {
                    isTourneysMode = value;
                    RaisePropertyChanged(nameof(IsTourneysMode));
                    // SelectedSessions is computed from IsTourneysMode, so bindings to it must be
                    // told it changed too.
                    RaisePropertyChanged(nameof(SelectedSessions));

                    LoadSessionsAsync();
                }
            }
        }

        /// <summary>
        /// Picks the model by mode: with IsTourneysMode true this is TournamentSessions, otherwise
        /// CashSessions.
        /// </summary>
        public ISessionsViewModel SelectedSessions
        {
            get
            {
                ISessionsViewModel sessions = null;
                if (IsTourneysMode)
                    sessions = TournamentSessions;
                else
                    sessions = CashSessions;

                return sessions;
            }
        }

        /// <summary>
        /// IsLoading covers only the statistics fetch; if the fetch gives null, the session models
        /// keep their previous data and nothing is loaded.
        /// </summary>
        private async void LoadPsdAsync(IPlayersProvider playersProvider)
        {
            IsLoading = true;
            PlayerStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            IsLoading = false;
            if (psd != null)
            {
                CashSessions.Psd = psd;
                // Both models are marked not loaded, so the one not shown now is loaded later by
                // LoadSessionsAsync when the mode switches to it.
                CashSessions.IsLoaded = false;

                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psd;

                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // With tournament data but no cash data, the setter switches to tournaments, which
                // also saves the mode and starts LoadSessionsAsync.
                if (!psd.HasCashDatas() && psd.HasTourneyDatas())
                {
                    IsTourneysMode = true;
                }

                await SelectedSessions.Load();
            }
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The saved alias and the saved single player exclude each other: choosing an alias
            // clears the player, and choosing a player sets the alias id to 0.
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.Save();

            LoadPsdAsync(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();

            LoadPsdAsync(player);
        }

        /// <summary>
        /// Date range callback given to ReportDateRangeViewModel; it saves the range, gives it to
        /// both models and reloads only the selected one, leaving the other marked not loaded.
        /// </summary>
        private async void DateRangeChangedAsync(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();

            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;

            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;

            await SelectedSessions.Load();
        }

        private async void LoadSessionsAsync()
        {
            // Loads only a model that is not loaded yet, so switching back and forth reuses
            // already loaded sessions.
            if (SelectedSessions.IsLoaded == false)
            {
                await SelectedSessions.Load();
            }

            // The mode is saved only after any load has finished.
            ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
            ConfigSessions.I.Save();
        }

        #region IDisposable

        /// <summary>
        /// Disposes both session models; the null checks cover fields that were never set.
        /// </summary>
        public void Dispose()
        {
            cashSessions?.Dispose();
            tournamentSessions?.Dispose();
        }

        #endregion
    }
}
