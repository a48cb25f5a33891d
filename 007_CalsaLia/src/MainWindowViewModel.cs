namespace CalsaLia
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Common;
    using Microsoft.Win32;
    using ZenreVex;
    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Database;
    using ZenreVex.DataView;
    using ZenreVex.FilterEditor;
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
        private string _importStatus;
        private bool _isImporting;

        public MainWindowViewModel()
        {
            ReportsCommand = new RelayCommand(() => ShowWindow("Reports", new ReportsWindowViewModel()));
            SessionsCommand = new RelayCommand(() => ShowWindow("Sessions", new SessionsWindowViewModel()));
            PlayersCommand = new RelayCommand(ShowPlayers);
            EditorCommand = new RelayCommand(() => new EditorWindow { DataContext = new EditorViewModel() }.Show());
            TestFilterCommand = new RelayCommand(TestFilter);
            ReplayerCommand = new RelayCommand(ShowHandHistory);
            RangeResearchCommand = new RelayCommand(() => ShowWindow("Range research", new RangeReportsViewModel(), new RangeReportsView()));
            MarkedHandsCommand = new RelayCommand(MarkedHandsService.OpenMarkedHandsWindow);
            HudSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigHudGeneralViewModel(), new ConfigHudGeneralView()));
            PreflopDiagramSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigPreflopDiagramViewModel(), new ConfigPreflopDiagramView()));
            NotesSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigNotesViewModel(), new ConfigNotesView()));
            AutoImportSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigAutoImportViewModel(new ConfigAutoImport().Load()), new ConfigAutoImportView()));
            LanguageSettingsCommand = new RelayCommand(() => ShowSettings(new ConfigLanguagesViewModel(new ConfigLanguage().Load()), new ConfigLanguageView()));
            AllSettingsCommand = new RelayCommand(() => new DialogService().ShowDialog(new ConfigsViewModel(), new OkCancelDialogView(new ConfigsView()))?.Save());
            GameTypesCommand = new RelayCommand(ShowGameTypes);
            DatabasesCommand = new RelayCommand(ShowDatabases);
            SubscriptionCommand = new RelayCommand(() => ShowWindow("Subscription", new SubscriptionViewModel(), new SubscriptionView()));
            ImportFilesCommand = new RelayCommand(ImportFiles, () => !_isImporting);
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

        public string ImportStatus
        {
            get => _importStatus;
            private set { _importStatus = value; RaisePropertyChanged(); }
        }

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

            if (viewModel is IDisposable disposable)
            {
                window.Closed += (s, e) => disposable.Dispose();
            }

            window.Show();
        }

        private static void ShowSettings<T>(ViewModelBase<T> viewModel, FrameworkElement view = null) where T : SingleFileObject<T>
        {
            new DialogService().ShowOkCancelDialog(viewModel, view)?.Save();
        }

        private static void ShowGameTypes()
        {
            var config = new ConfigGameTypes().Load();

            if (new DialogService().ShowOkCancelDialog(new GameTypesListViewModel(config.GameTypes), new ConfigGameTypeView()) != null)
            {
                config.Save();
            }
        }

        private static void ShowPlayers()
        {
            var viewModel = new PlayersListViewModel();
            var refresh = new Button { Content = "Refresh", Command = viewModel.RefreshCommand, HorizontalAlignment = HorizontalAlignment.Left };
            var grid = new DataGrid { IsReadOnly = true };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, nameof(PlayersListViewModel.FilteredPlayersView));
            DockPanel.SetDock(refresh, Dock.Top);
            ShowWindow("Players", viewModel, new DockPanel { Children = { refresh, grid } });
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

            if (!string.IsNullOrWhiteSpace(hh))
            {
                Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hh);
            }
        }

        private static async void ShowDatabases()
        {
            var viewModel = new ConfigDatabasesViewModel();
            ShowWindow("Databases", viewModel, new ConfigDatabasesView());
            await viewModel.Load();
        }

        private async void ImportFiles()
        {
            var dialog = new OpenFileDialog { Multiselect = true, Title = "Import hands from files" };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            _isImporting = true;
            ImportStatus = "Importing...";

            try
            {
                var files = dialog.FileNames;
                var count = await Task.Run(() =>
                {
                    var helper = new AutoImportHelper();
                    return helper.ImportNewHands(helper.GetHandsToImport(files));
                });
                ImportStatus = $"{count} hands imported from {files.Length} files";
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("Import of hands from files failed", ex);
                ImportStatus = "Import failed: " + ex.Message;
            }

            _isImporting = false;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
