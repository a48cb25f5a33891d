/*
 * Builds three cash reports and two tournament reports, gives all of them one shared filter state,
 * and keeps a remembered selection for each list plus the active SelectedReport. Choosing a player
 * or alias saves that choice in the config and calls OnSelectedPlayersChanged. That method loads
 * statistics asynchronously, hands them to every report, marks each one stale and rebuilds only
 * the active report. Other reports are rebuilt only when ChangeReport makes them active.
 * Auto-imported hands that involve the selected players set IsRefreshRequired, which enables
 * RefreshCommand; running it clears the flag and reloads the same players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections;
using ZenreVex.Poker;
using ZenreVex.DataView;
using ZenreVex.DataModel;
using ZenreVex.Database;
using NCalc;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using System.Windows.Controls;
using System.Windows;
using ZenreVex.Model;
using ZenreVex.Properties;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGrid = System.Windows.Controls.DataGrid;
using ZenreVex.ParseAndProcess;
using ZenreVex.DataView.Reports;
using ZenreVex.DataView.Reports.Policies;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Drives the reports window: holds the cash and tournament report lists, tracks which list is
    /// active, and reloads all reports when the chosen player or alias or the report filter changes.
    /// </summary>
    public class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver, IReportFiltersStateChangedObserver
    {
        /// <summary>
        /// Used only to wait for tournament info to finish loading before player statistics are
        /// read.
        /// </summary>
        private TournamentInfoRepository tournamentInfoRepository = new TournamentInfoRepository();

        private PlayersRepository playersRepository = new PlayersRepository();

        private PlayerDialogViewModel playerDialog;

        /// <summary>
        /// Set by the auto-import handler and cleared by UpdateIfRequired; CanRefresh reads it to
        /// enable RefreshCommand.
        /// </summary>
        private bool isRefreshRequired = false;



        private ObservableCollection<ReportViewModel> cashReports;

        private ReportViewModel selectedCashReport;

        private ReportViewModel selectedTournamentReport;

        private ObservableCollection<ReportViewModel> tournamentReports;

        /// <summary>
        /// Decides which list's remembered selection is active; the constructor starts it from the
        /// saved config value.
        /// </summary>
        private bool isCashReportsSelected;

        private ReportViewModel selectedReport;

        private bool isLoading;

        /// <summary>
        /// Incremented once per load request, so each load can check whether a newer one has
        /// started. Example: selecting A takes number 1, then selecting B takes 2 before A
        /// finishes; A's load sees 1 != 2 and discards its result.
        /// </summary>
        private int playersSelectionNumber;

        private PlayerReportData playerReportData;

        public ReportsWindowViewModel()
        {
            PlayerDialog = new PlayerDialogViewModel(this);
            CashReports = new ObservableCollection<ReportViewModel>
            {
                new ReportViewModel(Properties.Common.Results, new ResultsReportPolicy(), new BigPotPolicyByPotSize(), false, new ResultsReportSorter()),
                new ReportViewModel(Properties.Poker.Rooms, new RoomsReportPolicy(), new BigPotPolicyByPotSize(), false),
                new ReportViewModel(Properties.PopupHudEditor.InitialStacksize, new StackSizesReportPolicy(StackSizesReportPolicy.CashReportStacksizes), new BigPotPolicyByPotSize(), false, new StacksizeReportSorter(), new StacksizeReportRowTitleConverter())
            };
            TournamentReports = new ObservableCollection<ReportViewModel>
            {
                new ReportViewModel(Properties.Poker.Rooms, new RoomsReportPolicy(), new BigPotPolicyTournaments(), true),
                new ReportViewModel(Properties.PopupHudEditor.InitialStacksize, new StackSizesReportPolicy(StackSizesReportPolicy.TourneysReportStacksizes), new BigPotPolicyTournaments(), true, new StacksizeReportSorter(), new StacksizeReportRowTitleConverter())
            };
            // Created after both lists exist because it is then assigned as the FilterProvider of
            // every report.
            ReportFilterState = new ReportFilterStateViewModel(this, ConfigReports.I.FiltersState);
            foreach (ReportViewModel report in AllReports)
                report.FilterProvider = ReportFilterState;
            // The fields are assigned directly, so the setters' SelectedReport logic does not run
            // before the list choice is read from config.
            selectedCashReport = CashReports[0];
            selectedTournamentReport = TournamentReports[0];
            isCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
            // This goes through the setter, so ChangeReport runs with a null old report and calls
            // Update on this report if it is not marked updated, before any player data is loaded.
            SelectedReport = isCashReportsSelected ? SelectedCashReport : SelectedTournamentReport;
            RefreshCommand = new RelayCommand<object>(OnRefresh, x => CanRefresh());
            Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(OnHandInDbForSelectedPlayers);
        }

        /// <summary>
        /// Yields the cash reports, then the tournament reports, dropping any instance that appears
        /// in both.
        /// </summary>
        private IEnumerable<ReportViewModel> AllReports
        {
            get
            {
                return CashReports.Union(TournamentReports);
            }
        }



        public PlayerDialogViewModel PlayerDialog
        {
            get { return playerDialog; }
            set { playerDialog = value; }
        }

        public bool IsRefreshRequired
        {
            get { return isRefreshRequired; }
            set { isRefreshRequired = value; RaisePropertyChanged("IsRefreshRequired"); }
        }

        public ObservableCollection<ReportViewModel> CashReports
        {
            get { return cashReports; }
            set { cashReports = value; RaisePropertyChanged("CashReports"); }
        }

        public ReportViewModel SelectedCashReport
        {
            get { return selectedCashReport; }
            set
            {
                selectedCashReport = value;               

                // While the tournament list is active, this only remembers the choice for when the
                // user switches back.
                if (SelectedReport != value && IsCashReportsSelected)
                    SelectedReport = value;

                RaisePropertyChanged("SelectedCashReport");                
            }
        }

        public ReportViewModel SelectedTournamentReport
        {
            get { return selectedTournamentReport; }
            set
            {
                selectedTournamentReport = value;

                // Mirrors SelectedCashReport: the choice becomes active only while the tournament
                // list is shown.
                if (SelectedReport != value)
                {
                    if (!IsCashReportsSelected)
                        SelectedReport = value;
                }

                RaisePropertyChanged("SelectedTournamentReport");
            }
        }

        public ObservableCollection<ReportViewModel> TournamentReports
        {
            get { return tournamentReports; }
            set { tournamentReports = value; RaisePropertyChanged("TournamentReports"); }
        }

        public bool IsCashReportsSelected
        {
            get { return isCashReportsSelected; }
            set
            {
                if (isCashReportsSelected != value)
                {
                    isCashReportsSelected = value;

                    RaisePropertyChanged("IsCashReportsSelected");

                    // Activates the remembered selection of the newly chosen list, which lets
                    // ChangeReport cancel or start updates.
                    SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;

                    // Saves only on a real difference, so a value that came from the config is not
                    // written back.
                    if (ConfigReports.I.IsCashReportsSelected != value)
                    {
                        ConfigReports.I.IsCashReportsSelected = value;
                        ConfigReports.I.Save(); 
                    }
                }
            }
        }

        public ReportViewModel SelectedReport
        {
            get { return selectedReport; }
            set
            {
                if (SelectedReport != value)
                {
                    // ChangeReport receives the previous report before the field is overwritten;
                    // PropertyChanged is raised even when the value is unchanged.
                    ChangeReport(selectedReport, value);
                }
                
                selectedReport = value;
                
                RaisePropertyChanged("SelectedReport");
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get
            {
                // A new instance is created on every read.
                return new NavigationMenuViewModel(Properties.Common.Reports);
            }
        }

        public ReportFilterStateViewModel ReportFilterState { get; }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        public PlayerReportData PlayerReportData
        {
            get
            {
                return playerReportData;
            }

            set
            {
                playerReportData = value;
                RaisePropertyChanged("PlayerReportData");
            }
        }

        public ICommand RefreshCommand { get; set; }

        // Methods

        private void UpdateIfRequired()
        {
            // The flag is cleared first; without a players provider the method only clears it.
            IsRefreshRequired = false;

            if (PlayerDialog.SelectedPlayersProvider != null)
                OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
        }
        
        private void ChangeReport(ReportViewModel oldReport, ReportViewModel newReport)
        {
            // A report whose update has not finished is cancelled when it is left, and the new
            // report rebuilds only if stale. Switching back to a report that is already built
            // therefore does no work.
            if (oldReport != null && !oldReport.IsUpdated) 
                oldReport.CancelUpdating();

            if (newReport != null && !newReport.IsUpdated)
                newReport.Update();            
        }

        /// <summary>
        /// async void: the caller does not wait, and IsLoading stays true until the player data has
        /// loaded. A load that a later selection has overtaken is dropped when it completes.
        /// </summary>
        public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
        {
            // The number is taken before any await, so later calls cannot change what this call
            // compares against.
            int selectionNumber = ++playersSelectionNumber;
            IsLoading = true;
            if (tournamentInfoRepository.IsLoading)
                await tournamentInfoRepository.WaitUntilLoadedAsync();

            PlayerStatisticsData playerStatisticsData = await AliasHelper.GetPlayersPsdAsync(players.ToList());

            // A newer selection has started, so this result is dropped and IsLoading is left to
            // that newer load.
            if (selectionNumber != playersSelectionNumber)
                return;

            if (playerStatisticsData != null)
            {
                // Switches to tournaments only when there is tournament data but no cash data;
                // nothing here switches back to cash. Going through the property also saves the
                // config and changes SelectedReport.
                if (!playerStatisticsData.HasCashDatas() && playerStatisticsData.HasTourneyDatas())
                {
                    IsCashReportsSelected = false;
                }
            }

            // меняются только данные (PlayerStatisticsData), чтобы игроки не дожидались полной загрузки репортов
            foreach (ReportViewModel report in AllReports)
            {
                // Marking each report stale makes ChangeReport rebuild it with the new data when
                // it next becomes active.
                report.IsUpdated = false;
                report.Psd = playerStatisticsData;
            }

            // Becomes null when no statistics were found; otherwise TourneysDatas keeps only the
            // hand data flagged as tournament hands.
            PlayerReportData = playerStatisticsData == null ? null : new PlayerReportData
            {
                Psd = playerStatisticsData,
                Summaries = playerStatisticsData.TournamentSummaries,
                TourneysDatas = playerStatisticsData.HandsData.ReportHandDatas.Where(x => x.IsTourney).ToList()
            };

            IsLoading = false;

            if (SelectedReport != null)
            {
                SelectedReport.Update();
            }
        }

        /// <summary>
        /// The state is kept in the config; a changed filter makes every report stale and rebuilds the
        /// active one.
        /// </summary>
        public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged)
        {
            // Saved even when isFilterChanged is false.
            ConfigReports.I.FiltersState = state;
            ConfigReports.I.Save();

            if (!isFilterChanged || SelectedReport == null)
                return;

            foreach (ReportViewModel report in AllReports)
                report.IsUpdated = false;
            SelectedReport.Update();
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // Only one of player and alias is remembered: an alias clears the player, and
            // OnPlayerSelected sets the alias id to 0.
            ConfigReports.I.LastSelectedPlayer = null;
            ConfigReports.I.LastSelectedAliasId = alias.Id;
            ConfigReports.I.Save();

            OnSelectedPlayersChanged(alias.GetPlayers());
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigReports.I.LastSelectedPlayer = player;
            ConfigReports.I.LastSelectedAliasId = 0;
            ConfigReports.I.Save();

            OnSelectedPlayersChanged(player.GetPlayers());
        }

        private void OnHandInDbForSelectedPlayers(ParseAndProcess.Hand hand)
        {
            // A hand matches when it is from the same room as a selected player and contains that
            // player's nickname. It only enables refresh and does not reload anything.
            if (PlayerDialog.SelectedPlayersProvider != null && PlayerDialog.SelectedPlayersProvider.GetPlayers().Any(x => x.Room == hand.Room && hand.FindPlayer(x.Nickname) != null))
            {
                IsRefreshRequired = true;
            }
        }

        private void OnRefresh(object o)
        {
            DispatcherHelper.InvokeIfNotSTA(UpdateIfRequired);
        }

        private bool CanRefresh()
        {
            return IsRefreshRequired;
        }
    }
}
