/*
 * Edits one range report and its stored result. SetModel copies a RangeReport into bindable
 * properties and two custom dialogs, and GetModel writes them back. Changes to the tracked
 * settings save the entity at once through SaveReport. Building validates the settings, saves the
 * model, runs RangeReportBuilder with a progress observer and a cancellation token, stores the
 * result through IRangeResearchDbService and shows it. When a stored header exists, SetModel
 * starts loading that result off the UI thread, and this class receives progress as an
 * IReportLoadingObserver.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenreVex.RangeResearch
{
	public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
	{
		private readonly IRangeResearchDbService rangeResearchDbService;

		/// <summary>
		/// Created anew by each build in BuildNewReport and cancelled by Stop.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;
		private List<Rooms> availableRooms;
		/// <summary>
		/// True only while a built result is being saved; CanStop then returns false, so a build
		/// can't be cancelled during the save.
		/// </summary>
		private bool growlErrorShown;
		private List<PopupProfile> availableProfiles;
		private List<ColorMarker> availableColorMarkers;
		private List<GameTypeOption> availableGameTypes;
		private List<PlayerAlias> availableAliases;
		private PlayerAlias selectedAlias;
		private bool isNameInEditMode;
		private BaseStatsRangeViewModel baseStatsRange;
		private StatisticalExpressionViewModel expression;
		private bool isFish;
		private bool isReg;
		private ColorMarker colorMarker;
		private GameTypeOption gameType;
		private ProgressViewModel buildProgress;
		private bool hasReportResult;
		private string buildProgressResult;
		private PopupProfile popupProfile;
		private Rooms room;
		private bool isOpeningReport;
		private double loadReportProgressPercents;
		private RangeReportResultViewModel result;
		private bool isReportTabSelected;
		private CustomFilterDialogViewModel customFilterDialog;
		private CustomPopupDialogViewModel customPopupDialog;
		private bool isCustomPopupDialogAvailable;
		private bool isCustomFilterDialogAvailable;
		/// <summary>
		/// Number of pieces expected while opening a stored result; it is the divisor for each
		/// progress step in OnPlayerDataLoaded.
		/// </summary>
		private int openingPiecesCount;

		public RangeReportViewModel(RangeReport model)
		{
			rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
			// Includes Rooms.Unrecognized, which stands for "no room" in the model.
			AvailableRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>().ToList();
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
			// The pick lists are filled before SetModel, so SetModel can pick defaults such as the
			// first game type or profile.
			UpdateAvailableProfiles();
			UpdateAvailableAliases();
			UpdateAvailableColorMarkers();
			SetModel(model);
			// Subscribed only after the first SetModel, so the property assignments made while
			// loading the model don't call SaveReport.
			PropertyChanged += RangeReportViewModel_PropertyChanged;
		}

		public override void SetModel(RangeReport model)
		{
			var currentModel = model;

			IsCustomPopupDialogAvailable = currentModel.CustomFilter == null;

			base.SetModel(currentModel);

			BaseStatsRange = new BaseStatsRangeViewModel(currentModel.BaseStatsRange, true, null);

			Expression = new StatisticalExpressionViewModel(currentModel.Expression, true, null) { ShouldBeBoolean = true };

			IsReg = currentModel.IsReg;
			IsFish = currentModel.IsFish;

			// Guid.Empty means no marker; an id missing from the configured markers also gives
			// null.
			ColorMarker = currentModel.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == currentModel.ColorMarkerId) : null;

			// A stored id of 0 means none. That case, or an unknown id, falls back to the first
			// configured game type, which is null when none are configured.
			GameType = currentModel.GameTypeOptionId != 0 ? ConfigGameTypes.I.FindGameType(currentModel.GameTypeOptionId) : null;
			if (GameType == null)
				GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();

			// If the stored profile id doesn't resolve, the first profile in the repository is
			// used.
			PopupProfile = currentModel.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();

			// A null room is shown as Rooms.Unrecognized; GetModel turns Unrecognized back into null, so the
			// two forms round-trip.
			Room = currentModel.Room ?? Rooms.Unrecognized;

			// A header comes back only for a report with a stored result. Its counts fill the
			// summary text, and its data is then opened.
			var headerResult = rangeResearchDbService.GetReportHeader(currentModel.Id);
			if (headerResult != null)
			{
				// Example: a custom report shows "120 found, 5000 hands", and any other report
				// shows "120/800 found, 110/120 loaded".
				BuildProgressResult = headerResult.Report.IsCustomFilterReport || headerResult.Report.IsCustomPopupReport
					? $"{headerResult.PlayersFound} {Properties.RangeResearch.PlayersFound}, {headerResult.HandsProcessed} {Properties.RangeResearch.HandsProcessed}"
					: $"{headerResult.PlayersFound}/{headerResult.PlayersProcessed} {Properties.RangeResearch.PlayersFound}, {headerResult.PlayersLoaded}/{headerResult.PlayersFound} {Properties.RangeResearch.PlayersLoaded}";

				// A default DateTime means no build date was recorded, so the "Built" line is left
				// off.
				if (headerResult.DateBuilt != default(DateTime))
					BuildProgressResult += $"\n{Properties.RangeResearch.Built} {headerResult.DateBuilt}";

				// OpenReport is async void and returns at its first await, so SetModel carries on
				// while the data loads.
				OpenReport(headerResult);
			}

			if (currentModel.AliasId != 0)
				SelectedAlias = currentModel.AliasId.GetEntity<PlayerAlias>();

			// The change handlers are attached after the dialogs are built, so their initial
			// entities don't cause a save.
			CustomFilterDialog = new CustomFilterDialogViewModel(currentModel.CustomFilter) { EntityName = PropertiesHelper<Properties.Common>.GetValue("Stat") };
			CustomPopupDialog = new CustomPopupDialogViewModel(currentModel.CustomPopup);

			// Choosing a popup clears the filter entity, writes the popup into the stored header
			// and marks the shown result as not loaded. Clearing the popup re-enables the filter
			// dialog. Either way the report is saved.
			CustomPopupDialog.SelectedEntityChanged += popup =>
			{
				if (popup != null)
				{
					CustomFilterDialog.Entity = null;

					var result = Result;
					var report = result?.Result?.Header?.Report;

					if (report != null)
					{
						Result.Result.Header.Report.CustomPopup = popup;
						rangeResearchDbService.SaveReportHeader(Result.Result.Header);
						Result.IsLoaded = false;
					}
				}

				IsCustomFilterDialogAvailable = popup == null;

				SaveReport();
			};

			// Mirror of the popup handler: a chosen filter clears the popup entity, and the popup
			// dialog is enabled only while no filter is chosen.
			CustomFilterDialog.SelectedEntityChanged += filter =>
			{
				if (filter != null)
				{
					CustomPopupDialog.Entity = null;
				}

				IsCustomPopupDialogAvailable = filter == null;

				SaveReport();
			};

			IsCustomFilterDialogAvailable = currentModel.CustomPopup == null;
		}

		public override RangeReport GetModel(RangeReport model)
		{
			base.GetModel(model);

			model.Expression = Expression.GetModel();

			model.IsReg = IsReg;
			model.IsFish = IsFish;
			// With no game type configured the report has none (0) and can't be built.
			model.GameTypeOptionId = GameType?.Id ?? 0;
			// Turns the Unrecognized placeholder back into null, matching SetModel.
			model.Room = Room != Rooms.Unrecognized ? Room : (Rooms?)null;
			model.PopupProfileId = PopupProfile?.Id ?? 0;
			model.AliasId = SelectedAlias?.Id ?? 0;
			model.CustomFilter = CustomFilterDialog.Entity;
			model.CustomPopup = CustomPopupDialog.Entity;
			
			// The blank entry added in UpdateAvailableColorMarkers has a null Color, so choosing
			// it stores Guid.Empty.
			model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
			model.BaseStatsRange = BaseStatsRange.GetModel();

			return model;
		}

		public List<Rooms> AvailableRooms
		{
			get => availableRooms;
			set => availableRooms = value;
		}

		public List<PopupProfile> AvailableProfiles
		{
			get => availableProfiles;
			set
			{
				availableProfiles = value;
				RaisePropertyChanged(nameof(AvailableProfiles));
			}
		}

		public List<ColorMarker> AvailableColorMarkers
		{
			get => availableColorMarkers;
			set
			{
				availableColorMarkers = value;
				RaisePropertyChanged(nameof(AvailableColorMarkers));
			}
		}

		public List<GameTypeOption> AvailableGameTypes
		{
			get => availableGameTypes;
			set
			{
				availableGameTypes = value;
				RaisePropertyChanged(nameof(AvailableGameTypes));
			}
		}

		public List<PlayerAlias> AvailableAliases
		{
			get => availableAliases;
			set
			{
				availableAliases = value;
				RaisePropertyChanged(nameof(AvailableAliases));
			}
		}

		public PlayerAlias SelectedAlias
		{
			get => selectedAlias;
			set
			{
				selectedAlias = value;
				RaisePropertyChanged(nameof(SelectedAlias));
			}
		}

		public bool IsNameInEditMode
		{
			get => isNameInEditMode;
			set
			{
				isNameInEditMode = value;
				RaisePropertyChanged(nameof(IsNameInEditMode));
			}
		}

		public BaseStatsRangeViewModel BaseStatsRange
		{
			get => baseStatsRange;
			set
			{
				baseStatsRange = value;
				RaisePropertyChanged(nameof(BaseStatsRange));
			}
		}

		public StatisticalExpressionViewModel Expression
		{
			get => expression;
			set
			{
				expression = value;
				RaisePropertyChanged(nameof(Expression));
			}
		}

		public bool IsFish
		{
			get => isFish;
			set
			{
				isFish = value;
				RaisePropertyChanged(nameof(IsFish));
			}
		}

		public bool IsReg
		{
			get => isReg;
			set
			{
				isReg = value;
				RaisePropertyChanged(nameof(IsReg));
			}
		}

		public ColorMarker ColorMarker
		{
			get => colorMarker;
			set
			{
				colorMarker = value;
				RaisePropertyChanged(nameof(ColorMarker));
			}
		}

		public GameTypeOption GameType
		{
			get => gameType;
			set
			{
				gameType = value;
				RaisePropertyChanged(nameof(GameType));
			}
		}

		public ProgressViewModel BuildProgress
		{
			get => buildProgress;
			set
			{
				buildProgress = value;
				RaisePropertyChanged(nameof(BuildProgress));
			}
		}

		public bool HasReportResult
		{
			get => hasReportResult;
			set
			{
				hasReportResult = value;
				RaisePropertyChanged(nameof(HasReportResult));
			}
		}

		public string BuildProgressResult
		{
			get => buildProgressResult;
			set
			{
				buildProgressResult = value;
				RaisePropertyChanged(nameof(BuildProgressResult));
			}
		}

		public PopupProfile PopupProfile
		{
			get => popupProfile;
			set
			{
				popupProfile = value;
				RaisePropertyChanged(nameof(PopupProfile));
			}
		}

		public Rooms Room
		{
			get => room;
			set
			{
				room = value;
				RaisePropertyChanged(nameof(Room));
			}
		}

		public bool IsOpeningReport
		{
			get => isOpeningReport;
			set
			{
				isOpeningReport = value;
				RaisePropertyChanged(nameof(IsOpeningReport));
			}
		}

		public double LoadReportProgressPercents
		{
			get => loadReportProgressPercents;
			set
			{
				loadReportProgressPercents = value;
				RaisePropertyChanged(nameof(LoadReportProgressPercents));
			}
		}

		public RangeReportResultViewModel Result
		{
			get => result;
			set
			{
				result = value;
				RaisePropertyChanged(nameof(Result));
			}
		}

		public bool IsReportTabSelected
		{
			get => isReportTabSelected;
			set
			{
				isReportTabSelected = value;
				RaisePropertyChanged(nameof(IsReportTabSelected));
			}
		}

		public CustomFilterDialogViewModel CustomFilterDialog
		{
			get => customFilterDialog;
			set
			{
				customFilterDialog = value;
				RaisePropertyChanged(nameof(CustomFilterDialog));
			}
		}

		public CustomPopupDialogViewModel CustomPopupDialog
		{
			get => customPopupDialog;
			set
			{
				customPopupDialog = value;
				RaisePropertyChanged(nameof(CustomPopupDialog));
			}
		}

		/// <summary>
		/// True when either custom dialog holds an entity; this lets IsValid pass even when no
		/// built hands exist.
		/// </summary>
		public bool ContainsStatsToBuild => CustomPopupDialog.Entity != null || CustomFilterDialog.Entity != null;

		public bool IsCustomPopupDialogAvailable
		{
			get => isCustomPopupDialogAvailable;
			set
			{
				isCustomPopupDialogAvailable = value;
				RaisePropertyChanged(nameof(IsCustomPopupDialogAvailable));
			}
		}

		public bool IsCustomFilterDialogAvailable
		{
			get => isCustomFilterDialogAvailable;
			set
			{
				isCustomFilterDialogAvailable = value;
				RaisePropertyChanged(nameof(IsCustomFilterDialogAvailable));
			}
		}

		#region Commands

		/// <summary>
		/// Each read creates a new RelayCommand. CanExecute is re-checked when BuildNewReport calls
		/// CommandManager.InvalidateRequerySuggested.
		/// </summary>
		public ICommand BuildReportCommand => new RelayCommand(BuildReport, CanBuildReport);

		public ICommand RebuildReportCommand => new RelayCommand(RebuildReport, CanRebuildReport);

		public ICommand StopCommand => new RelayCommand(Stop, CanStop);

		private async void BuildReport()
		{
			if (!IsValid())
				return;

			// The model is saved first, so the builder receives the saved entity.
			await BuildNewReport(GetModel().SaveEntity());
		}

		private async void RebuildReport()
		{
			if (!IsValid())
				return;

			// The old stored result is deleted on a worker thread before the new build starts.
			await Task.Factory.StartNew(() => RemoveCurrentResult());
			await BuildNewReport(GetModel().SaveEntity());
		}

		private async Task BuildNewReport(RangeReport report)
		{
			RangeReportResult reportResult = null;

			BuildProgressResult = null;

			HasReportResult = false;

			// The observer starts from the repository's player count, and the ProgressViewModel
			// follows it.
			var observer = new RangeReportBuildObserver(Workflow.Get<PlayersRepository>().PlayersCount);

			BuildProgress = new ProgressViewModel(observer);

			var builder = new RangeReportBuilder(observer);

			// Re-queries the commands, so Build and Rebuild turn off and Stop turns on while
			// BuildProgress is working.
			CommandManager.InvalidateRequerySuggested();

			cancellationTokenSource = new CancellationTokenSource();

			var data = await builder.BuildReportAsync(report, cancellationTokenSource.Token);

			// The header records the counts gathered by the observer during the build and stamps
			// the current time as the build date.
			reportResult = new RangeReportResult
			{
				Data = data,
				Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
			};

			observer.OnSavingStarted();

			// Saving runs on a worker thread. While it runs, this flag keeps Stop disabled.
			growlErrorShown = true;

			await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));

			growlErrorShown = false;
			observer.OnSavingCompleted();

			// A result counts as present only when the builder returned data.
			if (reportResult.Data != null)
				HasReportResult = true;
			else
				HasReportResult = false;

			// The text differs from the one SetModel builds from a header. A plain report shows
			// loaded over processed players and the elapsed time, for example "90/800 found,
			// 00:03:12". A custom report shows players found and hands processed.
			BuildProgressResult = !report.IsCustomFilterReport && !report.IsCustomPopupReport
				? $"{observer.LoadedPlayers}/{observer.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {observer.ElapsedTime.ToString("hh\\:mm\\:ss")}"
				: $"{observer.FoundPlayers} {Properties.RangeResearch.PlayersFound}, {observer.HandsProcessed} {Properties.RangeResearch.HandsProcessed}";

			CommandManager.InvalidateRequerySuggested();

			// Selecting the new result and the report tab brings it into view.
			Result = new RangeReportResultViewModel(reportResult);
			Result.IsSelected = true;
			IsReportTabSelected = true;
		}

		/// <summary>
		/// A build needs either built hands in the database or a custom filter or popup. A
		/// non-blank expression that isn't verified yet is verified once here, and the build is
		/// refused if it still fails.
		/// </summary>
		private bool IsValid()
		{
			if (!IsBuiltHandPresents() && !ContainsStatsToBuild)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
				return false;
			}

			if (!string.IsNullOrWhiteSpace(Expression.Expression))
			{
				if (!Expression.IsVerified)
				{
					Expression.VerifyCommand.Execute(null);

					if (!Expression.IsVerified)
					{
						Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
						return false;
					}
				}
			}

			return true;
		}

		private bool IsBuiltHandPresents()
		{
			return 0 < DatabaseService.GetBuiltHandsCount();
		}

		private bool IsGameTypeSelected()
		{
			return GameType != null;
		}

		/// <summary>
		/// Build is allowed only when no result exists, a game type is selected and no build is in
		/// progress. Before the first build, BuildProgress is null and counts as idle.
		/// </summary>
		private bool CanBuildReport()
		{
			if (HasReportResult)
				return false;

			if (IsGameTypeSelected())
			{
				if (BuildProgress == null)
					return true;

				return !BuildProgress.IsWorking;
			}

			return false;
		}

		/// <summary>
		/// Mirror of CanBuildReport for an existing result: rebuilding needs a result, a game type
		/// and no build in progress.
		/// </summary>
		private bool CanRebuildReport()
		{
			if (HasReportResult && IsGameTypeSelected())
			{
				if (BuildProgress == null)
					return true;
				return !BuildProgress.IsWorking;
			}

			return false;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Called by the property and dialog handlers whenever a tracked setting changes.
		/// </summary>
		public void SaveReport()
		{
			var model = GetModel();
			model.SaveEntity();
		}

		private void Stop()
		{
			// Only reachable while CanStop returns true.
			cancellationTokenSource.Cancel();
		}

		private bool CanStop()
		{
			return (BuildProgress?.IsWorking ?? false) && !growlErrorShown;
		}

		private void RemoveCurrentResult()
		{
			// Deletes the stored result by the current model id; RebuildReport runs this on a
			// worker thread.
			Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
		}

		/// <summary>
		/// Reads the stored result of the report and shows it on the report tab.
		/// </summary>
		private async void OpenReport(RangeReportResultHeader header)
		{
			IsOpeningReport = true;
			LoadReportProgressPercents = 0;
			// A result saved as large objects is read in one piece per id; otherwise it is one
			// piece. Example: 4 ids give 25% per piece.
			openingPiecesCount = header.IsSavedAsLargeObjects ? header.LargeObjectIds.Count : 1;

			// This view model is passed as the loading observer, and GetReportData runs on a
			// worker thread.
			var data = await Task.Run(() => rangeResearchDbService.GetReportData(header.Report.Id, header.Report.GameTypeOptionId, this));

			IsOpeningReport = false;
			// With no data, the busy flag is already cleared and any previous Result is left as it
			// was.
			if (data == null)
				return;

			Result = new RangeReportResultViewModel(new RangeReportResult { Header = header, Data = data });
			HasReportResult = true;
			IsReportTabSelected = true;
		}

		/// <summary>
		/// A piece of the stored result has been read.
		/// </summary>
		public void OnPlayerDataLoaded()
		{
			// Example with 3 pieces: 33.3, 66.7, then 100. Math.Min keeps the value at 100 if more
			// callbacks arrive than pieces were counted.
			LoadReportProgressPercents = Math.Min(100, LoadReportProgressPercents + 100.0 / openingPiecesCount);
		}
		#endregion

		#region CollectionsHandler

		private void UpdateAvailableColorMarkers()
		{
			AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
			// A blank entry with a null Color at index 0 stands for "no marker". The current
			// choice is kept, and when there is none the blank entry is used.
			AvailableColorMarkers.Insert(0, new ColorMarker() { Color = null });

			ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
		}

		private void UpdateAvailableProfiles()
		{
			AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
		}

		private void UpdateAvailableAliases()
		{
			// A null at the front offers "no alias"; Union also drops any duplicate aliases.
			AvailableAliases = new List<PlayerAlias>{null}.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects).ToList();
		}

		/// <summary>
		/// Rebuilds the marker list from the configuration and keeps the chosen marker, or the
		/// blank one.
		/// </summary>
		private void AvailableColorMarkers_CollectionChanged(ConfigColorMarkers model)
		{
			UpdateAvailableColorMarkers();
		}

		private void AvailableGameTypes_CollectionChanged(ConfigGameTypes model)
		{
			// Re-reads the configured game types; the selected GameType is left unchanged.
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
		}

		private void AvailablePopupProfiles_CollectionChanged(PopupProfile obj)
		{
			// Each of the profile handlers below reloads the whole profile list, whatever changed.
			UpdateAvailableProfiles();
		}

		private void AvailablePopupProfiles_MemberChanged(PopupProfile popupProfile)
		{
			UpdateAvailableProfiles();
		}

		private void AvailablePopupProfiles_AfterMemberDeleted(PopupProfile popupProfile)
		{
			UpdateAvailableProfiles();
		}

		private void AvailableAliases_AfterCollectionChanged(PlayerAlias obj)
		{
			// Each of the alias handlers below rebuilds the alias list, including the leading null
			// entry.
			UpdateAvailableAliases();
		}

		private void AvailableAliasesMemberChanged(PlayerAlias obj)
		{
			UpdateAvailableAliases();
		}

		private void AvailableAliasesDeleted(PlayerAlias obj)
		{
			UpdateAvailableAliases();
		}

		#endregion

		#region CommandCallbacks

		private void RangeReportViewModel_PropertyChanged(object arg1, PropertyChangedEventArgs arg2)
		{
			// Only these settings save immediately. Changes to other properties, such as progress
			// or tab selection, don't.
			switch (arg2.PropertyName)
			{
				case nameof(IsFish):
				case nameof(IsReg):
				case nameof(ColorMarker):
				case nameof(GameType):
				case nameof(Room):
				case nameof(SelectedAlias):
					SaveReport();
					break;
			}
		}

		private void BaseStatsRange_PropertyChanged(BaseStatsRangeViewModel obj)
		{
			// Any change in the base stats range saves the report.
			SaveReport();
		}

		private void ViewModel_PropertyChanged(object arg1, PropertyChangedEventArgs arg2)
		{
			// Any change reported here saves the report.
			SaveReport();
		}

		#endregion
	}
}
