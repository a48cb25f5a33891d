namespace CalsaLia
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Common;
    using ZenreVex;
    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Database;
    using ZenreVex.DataView;
    using ZenreVex.FilterEditor;
    using ZenreVex.Hud.Indicators;
    using ZenreVex.Import;
    using ZenreVex.MarkedHands;
    using ZenreVex.Model;
    using ZenreVex.PopupHudEditor;
    using ZenreVex.RangeResearch;
    using ZenreVex.Replayer;

    /// <summary>
    /// The main window's commands: each opens one of the program's screens.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// Each command builds a new view model and view on every run, so two windows of the same
        /// screen share no state.
        /// </summary>
        public MainWindowViewModel()
        {
            ReportsCommand = new RelayCommand(() => ShowWindow("Reports", new ReportsWindowViewModel(), new ReportsWindowView()));
            SessionsCommand = new RelayCommand(() => ShowWindow("Sessions", new SessionsWindowViewModel(), new SessionsWindowView()));
            PlayersCommand = new RelayCommand(ShowPlayers);
            EditorCommand = new RelayCommand(() => new EditorWindow { DataContext = new EditorViewModel() }.Show());
            TestFilterCommand = new RelayCommand(TestFilter);
            ReplayerCommand = new RelayCommand(ShowHandHistory);
            RangeResearchCommand = new RelayCommand(() => ShowWindow("Range research", new RangeReportsViewModel(), new RangeReportsView()));
            MarkedHandsCommand = new RelayCommand(MarkedHandsService.OpenMarkedHandsWindow);
            HudSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigHudGeneralViewModel(), new ConfigHudGeneralView()));
            PreflopDiagramSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigPreflopDiagramViewModel(), new ConfigPreflopDiagramView()));
            NotesSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigNotesViewModel(), new ConfigNotesView()));
            // These settings are read from file each time the command runs, so the dialog shows
            // what is currently saved.
            AutoImportSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigAutoImportViewModel(new ConfigAutoImport().Load()), new ConfigAutoImportView()));
            LanguageSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigLanguagesViewModel(new ConfigLanguage().Load()), new ConfigLanguageView()));
            // ?.Save() skips saving when the dialog returns null.
            AllSettingsCommand = new RelayCommand(() => new DialogService().ShowDialog(new ConfigsViewModel(), new OkCancelDialogView(new ConfigsView()))?.Save());
            GameTypesCommand = new RelayCommand(ShowGameTypes);
            DatabasesCommand = new RelayCommand(ShowDatabases);
            SubscriptionCommand = new RelayCommand(() => ShowWindow("Subscription", new SubscriptionViewModel(), new SubscriptionView()));
            ImportFilesCommand = new RelayCommand(() => ShowWindow("Import", new ImportViewModel(), new ImportView()));
        }

        public ICommand ReportsCommand { get; }
        public ICommand SessionsCommand { get; }
        public ICommand PlayersCommand { get; }
        public ICommand EditorCommand { get; }
        public ICommand TestFilterCommand { get; }
        public ICommand ReplayerCommand { get; }
        public ICommand RangeResearchCommand { get; }
        public ICommand MarkedHandsCommand { get; }
        public ICommand HudSettingsCommand { get; }
        public ICommand PreflopDiagramSettingsCommand { get; }
        public ICommand NotesSettingsCommand { get; }
        public ICommand AutoImportSettingsCommand { get; }
        public ICommand LanguageSettingsCommand { get; }
        public ICommand AllSettingsCommand { get; }
        public ICommand GameTypesCommand { get; }
        public ICommand DatabasesCommand { get; }
        public ICommand SubscriptionCommand { get; }
        public ICommand ImportFilesCommand { get; }
        public PokerMasterReloginRequiredIndicator PokerMasterReloginRequiredIndicator { get; } = new PokerMasterReloginRequiredIndicator();

        /// <summary>
        /// Without a view, the view model itself becomes the content and is rendered through data
        /// templates. Every window opens at 900 by 600.
        /// </summary>
        private static void ShowWindow(string title, object viewModel, FrameworkElement view = null)
        {
            var window = new Window
            {
                Title = title,
                Content = view ?? viewModel,
                DataContext = viewModel,
                Width = 900,
                Height = 600
            };

            // A disposable view model lives exactly as long as its window.
            if (viewModel is IDisposable disposable)
            {
                window.Closed += (s, e) => disposable.Dispose();
            }

            window.Show();
        }

        /// <summary>
        /// Save runs only when the dialog returns a non-null result.
        /// </summary>
        private static void ShowSettings<T>(ViewModelBase<T> viewModel, FrameworkElement view = null) where T : SingleFileObject<T>
        {
            new DialogService().ShowOkCancelDialog(viewModel, view)?.Save();
        }

        private static void ShowGameTypes()
        {
            // The view model edits config.GameTypes in place, so saving the loaded config stores
            // the dialog's changes.
            var config = new ConfigGameTypes().Load();

            if (new DialogService().ShowOkCancelDialog(new GameTypesListViewModel(config.GameTypes), new ConfigGameTypeView()) != null)
            {
                config.Save();
            }
        }

        private static void ShowPlayers()
        {
            var viewModel = new PlayersListViewModel();
            ShowWindow("Players", viewModel, new PlayersListView());
            // The window is shown before the list is refreshed.
            viewModel.RefreshCommand.Execute(null);
        }

        private static void TestFilter()
        {
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (filter != null)
            {
                TestFilterSevice.ShowTest(filter);
            }
        }

        private static void ShowHandHistory()
        {
            var hh = new DialogService().ShowDialog(new HandHistoryDialogViewModel(), new OkCancelDialogView(new HandHistoryDialogView()));

            // An empty or whitespace-only hand history opens nothing.
            if (!string.IsNullOrWhiteSpace(hh))
            {
                Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hh);
            }
        }

        /// <summary>
        /// async void: an exception from Load has no caller to observe it. The window is shown
        /// first and fills in once loading finishes.
        /// </summary>
        private static async void ShowDatabases()
        {
            var viewModel = new ConfigDatabasesViewModel();
            ShowWindow("Databases", viewModel, new ConfigDatabasesView());
            await viewModel.Load();
        }
    }
}
