/*
 * Runs the popup and HUD profile editor window: it lists HUD and popup profiles from their
 * repositories, opens one by wrapping a clone of its popup in a root PopupViewModel, and writes
 * the edited model back into the profile on save. Selection runs from RootPopup to a possibly
 * nested SelectedPopup and then to its SelectedStatPage, whose UndoRedoManager drives the undo and
 * redo commands and the Ctrl+Z and Ctrl+Y shortcuts. The font, background and border dialogs call
 * back into the apply methods, which change the selected cells inside an UndoTransaction and store
 * the last applied value in that dialog's config. Panel collapse state is read from config at
 * construction and written back when the parent window closes.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;

using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;
using ZenreVex.Replayer;



namespace ZenreVex.PopupHudEditor
{
    public partial class EditorViewModel : ObservableObject,
        ITemplatedEntityDialogObserver<FontOptions>,
        ITemplatedEntityDialogObserver<CellBackground>,
        ITemplatedEntityDialogObserver<BorderOptions>,
        IAddTable, IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope
    {
        protected PlayersRepository PlayersRepository;

        public EditorViewModel()
        {
            // InitCommands runs first, so the undo, redo, preview and panel toggle commands exist
            // before any binding can read them.
            InitCommands();
            IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;
            IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
            AddTableDialog = new AddTableDialogViewModel(this);
            AddNotesContainerButton = new AddNotesContainerButtonViewModel(this);
            AddHandsContainerButton = new AddHandsContainerButtonViewModel(this);
            AddPreflopDiagramButton = new AddPreflopDiagramButtonViewModel(this);
            AddTabsButton = new AddTabsButtonViewModel(this);
            AddPostflopDiagramButton = new AddPostflopDiagramButtonViewModel(this);
            FiltersTree = new MultiEntityRootFolder<Filter>();
            // Each dialog starts from the value last stored in its config and falls back to a
            // default when nothing was stored.
            FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, new FontOptionsViewModel(ConfigEditorFontDialog.I.LastAppliedFont ?? FontOptions.Default));
            BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, new CellBackgroundViewModel(ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground ?? CellBackground.Default));
            EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, new BorderOptionsViewModel(ConfigEditorBorderDialog.I.LastAppliedCustomBorder ?? new BorderOptions()));
            // Both profile kinds share one list as MultiEntity, and profiles flagged
            // IsHiddenInEditor are left out.
            Profiles = new ObservableCollection<MultiEntity>(Workflow.GetOrThrow<Repository<HudProfile>>().ListObjects.Cast<MultiEntity>()
                .Concat(Workflow.GetOrThrow<Repository<PopupProfile>>().ListObjects).Where(x => !x.IsHiddenInEditor));
            OpenProfileCommand = new RelayCommand<MultiEntity>(OpenProfile, x => x != null);
            // A new profile is added to the list and opened at once, but it is not written to
            // storage until SaveCommand runs.
            NewHudProfileCommand = new RelayCommand(() => AddProfile(new HudProfile { Name = "New HUD profile" }));
            NewPopupProfileCommand = new RelayCommand(() => AddProfile(new PopupProfile { Name = "New popup profile" }));
            // Saving is enabled only once a profile has been opened or created.
            SaveCommand = new RelayCommand(SaveProfile, () => Profile != null);
            NewFilterCommand = new RelayCommand(() => EditFilter(new Filter { Name = "New filter" }));
            EditFilterCommand = new RelayCommand<Filter>(EditFilter, x => x != null);
        }

        /// <summary>
        /// The HUD and popup profiles the editor can open.
        /// </summary>
        public ObservableCollection<MultiEntity> Profiles { get; }

        private MultiEntity profile;
        /// <summary>
        /// The HUD or popup profile being edited; RootPopup edits a copy of its popup until it is
        /// saved.
        /// </summary>
        public MultiEntity Profile
        {
            get => profile;
            private set { profile = value; this.RaisePropertyChanged(); }
        }

        public ICommand OpenProfileCommand { get; }
        public ICommand NewHudProfileCommand { get; }
        public ICommand NewPopupProfileCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand NewFilterCommand { get; }
        public ICommand EditFilterCommand { get; }

        /// <summary>
        /// Opens the filter in the filter editor; the filters panel shows it as saved.
        /// </summary>
        private void EditFilter(Filter filter)
        {
            // A non-null result from the editor dialog replaces FiltersTree with a new root
            // folder, which raises PropertyChanged so the panel rebuilds. A null result leaves the
            // current tree in place.
            if (Workflow.GetOrThrow<IMultiEntityEditorService<Filter>>().ShowEditorDialog(filter) != null)
                FiltersTree = new MultiEntityRootFolder<Filter>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenProfile(MultiEntity profile)
        {
            // A HudProfile supplies its Popup, and any other profile is cast to PopupProfile.
            var popup = (profile as HudProfile)?.Popup ?? ((PopupProfile)profile).Popup;
            // Profile is set before RootPopup, and the RootPopup setter also resets SelectedPopup
            // to the new root.
            Profile = profile;
            // The popup is cloned, so edits touch the stored profile only when SaveProfile copies
            // the model back.
            RootPopup = new PopupViewModel(popup.CloneByProto(), this) { IsRootPopup = true };
        }

        private void AddProfile(MultiEntity profile)
        {
            Profiles.Add(profile);
            OpenProfile(profile);
        }

        /// <summary>
        /// Writes the edited popup into the profile and saves the profile (a new one gets its id).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProfile()
        {
            // GetModel builds the popup from the current view model tree, and that result replaces
            // the profile's popup object.
            var popup = RootPopup.GetModel();
            if (Profile is HudProfile hudProfile)
            {
                hudProfile.Popup = popup;
                hudProfile.SaveEntity();
            }
            else
            {
                var popupProfile = (PopupProfile)Profile;
                popupProfile.Popup = popup;
                popupProfile.SaveEntity();
            }
        }
        
        /// <summary>
        /// Null when no stat page is selected. The undo and redo can-execute checks and the apply
        /// methods rely on that.
        /// </summary>
        public UndoRedoManager UndoRedoManager => SelectedPopup?.SelectedStatPage?.UndoRedoManager;

        private NavigationMenuViewModel navigationMenu;
        public NavigationMenuViewModel NavigationMenu
        {
            get => navigationMenu;
            set { navigationMenu = value; this.RaisePropertyChanged(); }
        }

        private PopupViewModel rootPopup;
        public PopupViewModel RootPopup
        {
            get => rootPopup;
            set
            {
                rootPopup = value;
                // A new root also becomes the selection, so nothing stays selected from a
                // previously opened profile.
                SelectedPopup = value;
                this.RaisePropertyChanged();
            }
        }
        private PopupViewModel selectedPopup;
        public PopupViewModel SelectedPopup
        {
            // The getter never returns null while RootPopup is set, because a missing selection
            // falls back to the root.
            get { return selectedPopup ?? RootPopup; }
            set
            {
                // The check compares with the backing field, so reselecting the same popup raises
                // no notification.
                if (selectedPopup == value)
                    return;

                // Clearing the selection stores the root instead of null.
                if(value == null)
                {
                    selectedPopup = RootPopup;
                }
                else
                {
                    selectedPopup = value;
                }
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike most properties here, AddTableDialog, AllowNotesContainer and AllowProfileDialog
        /// raise no change notification when set.
        /// </summary>
        private AddTableDialogViewModel addTableDialog;
        public AddTableDialogViewModel AddTableDialog
        {
            get => addTableDialog;
            set => addTableDialog = value;
        }

        private bool allowNotesContainer;
        public bool AllowNotesContainer
        {
            get => allowNotesContainer;
            set => allowNotesContainer = value;
        }

        private bool allowProfileDialog;
        public bool AllowProfileDialog
        {
            get => allowProfileDialog;
            set => allowProfileDialog = value;
        }

        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> fontDialog;

        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog
        {
            get => fontDialog;
            set { fontDialog = value; this.RaisePropertyChanged(); }
        }

        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> backgroundDialog;

        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog
        {
            get => backgroundDialog;
            set { backgroundDialog = value; this.RaisePropertyChanged(); }
        }

        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> editorBorderDialog;

        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog
        {
            get => editorBorderDialog;
            set { editorBorderDialog = value; RaisePropertyChanged(); }
        }

        private bool isPropertiesPanelCollapsed;
        public bool IsPropertiesPanelCollapsed
        {
            get => isPropertiesPanelCollapsed;
            set { isPropertiesPanelCollapsed = value; RaisePropertyChanged(); }
        }
        private bool isFiltersPanelCollapsed;
        public bool IsFiltersPanelCollapsed
        {
            get => isFiltersPanelCollapsed;
            set { isFiltersPanelCollapsed = value; RaisePropertyChanged(); }
        }

        private AddNotesContainerButtonViewModel addNotesContainerButton;
        public AddNotesContainerButtonViewModel AddNotesContainerButton
        {
            get => addNotesContainerButton;
            set { addNotesContainerButton = value; RaisePropertyChanged(); }
        }

        private AddHandsContainerButtonViewModel addHandsContainerButton;
        public AddHandsContainerButtonViewModel AddHandsContainerButton
        {
            get => addHandsContainerButton;
            set
            { addHandsContainerButton = value; RaisePropertyChanged(); }
        }

        private AddPreflopDiagramButtonViewModel addPreflopDiagramButton;
        public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton
        {
            get => addPreflopDiagramButton;
            set { addPreflopDiagramButton = value; RaisePropertyChanged(); }
        }

        private AddTabsButtonViewModel addTabsButton;
        public AddTabsButtonViewModel AddTabsButton
        {
            get => addTabsButton;
            set { addTabsButton = value; RaisePropertyChanged(); }
        }

        private AddPostflopDiagramButtonViewModel addPostflopDiagramButton;
        public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton
        {
            get => addPostflopDiagramButton;
            set { addPostflopDiagramButton = value; RaisePropertyChanged(); }
        }

        private MultiEntityRootFolder<Filter> filtersTree;
        public MultiEntityRootFolder<Filter> FiltersTree
        {
            get => filtersTree;
            set { filtersTree = value; this.RaisePropertyChanged(); }
        }

        private bool allowDisplayOptions;
        public bool AllowDisplayOptions
        {
            get => allowDisplayOptions;
            set { allowDisplayOptions = value; RaisePropertyChanged();}
        }

        /// <summary>
        /// A templated id of 0 marks a custom font. For example, applying a custom font passes
        /// (font, 0), so the flag becomes false. Applying template 7 passes (null, 7), so the flag
        /// becomes true and the stored font is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLastAppliedStyle(FontOptions style, int templatedFontId)
        {
            ConfigEditorFontDialog.I.LastAppliedFont = style;
            ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = templatedFontId;

            ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = templatedFontId != 0;
            // Save persists the dialog config, so the next editor session opens the font dialog
            // with this value.
            ConfigEditorFontDialog.I.Save();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(FontOptions entity)
        {
            // SelectedPopup is null only when no root popup is open, and a popup without a
            // selected stat page has no cells to change.
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            // All cell changes are recorded under one transaction on the selected page's
            // UndoRedoManager.
            using (new UndoTransaction(UndoRedoManager, nameof(OnApplyCustomEntityExecute)))
            {
                // Only cells whose content implements IHasTemplatableFontOptionsViewModel are
                // changed, and each one gets its own clone of the font, so no two cells share an
                // instance.
                SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content)
                    .OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x => x.FontOptions.SetValuesUndoable(entity.CloneByProto(), null));
            }

            SetLastAppliedStyle(entity, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity)
        {
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            using (new UndoTransaction(UndoRedoManager, nameof(OnApplyTemplateExecute)))
            {
                // A null custom value with a cloned template switches each cell to the template's
                // font.
                SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content)
                    .OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x =>
                        x.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto()));
            }
            // Only the template id is kept, and the custom font in config is cleared to null.
            SetLastAppliedStyle(null, templatedEntity.Id);
        }

        /// <summary>
        /// This follows the same rule as the font setter: id 0 means a custom background was
        /// applied last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLastAppliedBackground(CellBackground background, int templatedBackgroundId)
        {
            ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = background;
            ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = templatedBackgroundId;

            {
                ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = templatedBackgroundId != 0;
                ConfigEditorBackgroundDialog.I.Save();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(CellBackground customValue)
        {
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            using (new UndoTransaction(UndoRedoManager, nameof(OnApplyCustomEntityExecute)))
            {
                // Every selected cell is changed, whatever its content, and each receives its own
                // clone.
                SelectedPopup.SelectedStatPage.GetSelectedCells()
                .ForEach(x => x.Background.SetValuesUndoable(customValue.CloneByProto(), null));
            }

            SetLastAppliedBackground(customValue, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<CellBackground> template)
        {
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            using (new UndoTransaction(UndoRedoManager, nameof(OnApplyTemplateExecute)))
            {
                SelectedPopup.SelectedStatPage.GetSelectedCells()
                    .ForEach(x => x.Background.SetValuesUndoable(null, template.CloneByProto()));
            }

            // Remembers the template's id so the background dialog can reopen on it.
            SetLastAppliedBackground(null, template.Id);
        }

        /// <summary>
        /// This follows the same rule as the font and background setters: id 0 records a custom
        /// border.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLastAppliedBorder(BorderOptions b, int templatedBorderId)
        {
            ConfigEditorBorderDialog.I.LastAppliedCustomBorder = b;
            ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = templatedBorderId;

            {
                ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = templatedBorderId != 0;
                ConfigEditorBorderDialog.I.Save();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(BorderOptions entity)
        {
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            using (new UndoTransaction(UndoRedoManager, ""))
            {
                // Borders are applied through each stats table on the page, and each table updates
                // its own selected cells. The entity is passed without cloning.
                this.SelectedPopup.SelectedStatPage.GetStatsTables()
                    .ForEach(x => x.SetBorderToSelectedCells(entity, null));
            }

            this.SetLastAppliedBorder(entity, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<BorderOptions> template)
        {
            if (SelectedPopup == null
                || SelectedPopup.SelectedStatPage == null)
                return;

            using (new UndoTransaction(UndoRedoManager, ""))
            {
                // The template is passed as is, with a null custom border.
                SelectedPopup.SelectedStatPage.GetStatsTables()
                    .ForEach(x => x.SetBorderToSelectedCells(null, template));
            }

            this.SetLastAppliedBorder(null, template.Id);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCommands()
        {
            // Undo and redo can execute only while the selected page has a manager with operations
            // of that kind.
            this.UndoCommand = new RelayCommand(this.UndoCommandExecute, this.UndoCanExecute);
            this.RedoCommand = new RelayCommand(this.RedoExecute, this.RedoCanExecute);
            SwitchIsCollapsedPropertiesCommand = new RelayCommand(SwitchIsCollapsedPropertiesExecute);
            SwitchIsCollapsedFiltersCommand = new RelayCommand(SwitchIsCollapsedFiltersExecute);
            PreviewCommand = new RelayCommand(PreviewExecute, PreviewCanExecute);
        }

        public ICommand PreviewCommand { get;  set; }
        public ICommand SwitchIsCollapsedPropertiesCommand { get; set;}
        public ICommand SwitchIsCollapsedFiltersCommand { get; set; }
        public ICommand UndoCommand { get; set; }
        public ICommand RedoCommand { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchIsCollapsedPropertiesExecute()
        {
            // The toggled state is written to config only in OnParentWindowClosing.
            IsPropertiesPanelCollapsed = !IsPropertiesPanelCollapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchIsCollapsedFiltersExecute()
        {
            IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndoExecute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreviewExecute()
        {
            // Opens the hand history whose value is stored in the editor config.
            Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(ConfigPopupHudEditor.I.PreviewedHandHistory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PreviewCanExecute()
        {
            // Preview stays disabled until a non-empty hand history is set in config.
            return !string.IsNullOrEmpty(ConfigPopupHudEditor.I.PreviewedHandHistory);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UndoCommandExecute()
        {
            // This is reached only through the command, whose can-execute check has already
            // confirmed the manager is non-null.
            this.UndoRedoManager.Undo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UndoCanExecute()
        {
            return this.UndoRedoManager != null && this.UndoRedoManager.HasUndoOperations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RedoCanExecute()
        {
            return this.UndoRedoManager != null && this.UndoRedoManager.HasRedoOperations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RedoExecute()
        {
            this.UndoRedoManager.Redo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTable(int columns, int rows)
        {
            // The table is created through the page's centre command, using the given column and
            // row counts. Nothing happens when no page is selected.
            if (SelectedPopup.SelectedStatPage != null)
                SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(new CreateTableCommandParameter(0, 0, columns, rows));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnItemInWorkingAreaSelected(ViewModelBase item)
        {
            // Selecting any item moves the selection to the popup that contains it. A null result
            // falls back to RootPopup through the setter.
            SelectedPopup = item.FindParent<PopupViewModel>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStatPageItemRemoved(StatPageItemViewModel removedItem)
        {
            // Only removing the popup that is currently selected moves the selection, and it moves
            // to the popup that contained the removed item.
            if(removedItem.Content is PopupViewModel
               && SelectedPopup == removedItem.Content)
            {
                SelectedPopup = removedItem.FindParent<PopupViewModel>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnParentWindowClosing()
        {
            // Config is saved only when a panel's collapse state differs from the stored value.
            if (ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != IsFiltersPanelCollapsed
                || ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != IsPropertiesPanelCollapsed)
            {
                ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = IsFiltersPanelCollapsed;
                ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = IsPropertiesPanelCollapsed;
                ConfigPopupHudEditor.I.Save();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnKeyPressed(KeyEventArgs e)
        {
            // The modifier check is an exact match, so Ctrl+Shift+Z does not trigger undo. The key
            // is reported as handled even when there is nothing to undo.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
            {
                if (UndoCommand.CanExecute(null))
                    UndoCommand.Execute(null);

                return true;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
            {
                if (RedoCommand.CanExecute(null))
                    RedoCommand.Execute(null);

                return true;
            }

            // Delete acts on RootPopup's selected page, not on SelectedPopup. When no page is
            // selected, the key is reported as unhandled.
            if (e.Key == Key.Delete)
            {
                if (RootPopup is PopupViewModel p
                    && p.SelectedStatPage is StatPageViewModel sp)
                {
                    sp.DeleleSelectedItemsCommand.Execute(null);
                    return true;
                }
            }
            // Any other key is left for other handlers.
            return false;
        }
    }
}
