/*
 * Edits a popup made of tab pages. SetModel fills the pages, background and tab-placement flags
 * from a Popup, and GetModel writes them back. Tabs added or removed through InsertStatPage and
 * RemoveStatPage push their inverse onto TabsUndoRedoManager and subscribe or unsubscribe the
 * page's Selected and Unselected events, which keep SelectedStatPage in step. IsTabsVertical and
 * IsTabsBottom exclude each other, and their setters derive TabsPlacement. The constructor creates
 * TabsUndoRedoManager and BackgroundColorPicker before SetModel uses them, and builds the commands
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        /// <summary>
        /// True only while SetModel runs, so SelectedStatPage changes made there skip the forced
        /// garbage collection.
        /// </summary>
        private bool isSettingModel;
        private bool _isRootPopup;
        /// <summary>
        /// Records tab insertions and removals only; each page gets its own separate
        /// UndoRedoManager for its contents.
        /// </summary>
        public UndoRedoManager TabsUndoRedoManager;
        private ObservableCollection<StatPageViewModel> statPages;
        private StatPageViewModel selectedStatPage;
        private PopupTabsPlacement tabsPlacement;
        private bool isSmallerTabs;
        private string background;
        private ColorPickerViewModel backgroundColorPicker;
        private bool _isTabsVertical;
        private bool _isTabsBottom;

        public bool IsRootPopup { get => _isRootPopup; set => _isRootPopup = value; }

        #region Serialization

        public override void SetModel(Popup model)
        {
            isSettingModel = true;
            // Pages built here do not go through InsertStatPage, so no undo entry is pushed and
            // their Selected/Unselected events are not subscribed here.
            StatPages = LinqExtensions.ToObservableCollection(model.StatPages, x => new StatPageViewModel(x, new UndoRedoManager(), this));
            // Null when the model has no pages.
            SelectedStatPage = StatPages.FirstOrDefault();
            Background = model.Background;
            BackgroundColorPicker.SelectedColor = model.Background;
            IsSmallerTabs = model.IsSmallerTabsSize;
            // The model's placement is not copied directly but rebuilt through the two flag
            // setters. For LeftTop, IsTabsBottom=false first sets TopLeft (vertical still false),
            // then IsTabsVertical=true sets LeftTop. Any value other than BottomLeft or LeftTop
            // ends as TopLeft.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;
            isSettingModel = false;
        }

        public override Popup GetModel(Popup model)
        {
            // Fills the passed model in place and returns it; pages are written in tab order.
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();
            model.IsSmallerTabsSize = IsSmallerTabs;
            model.TabsPlacement = TabsPlacement;
            model.Background = Background;
            return model;
        }

        #endregion

        #region Members
        public ObservableCollection<StatPageViewModel> StatPages
        {
            get => statPages;
            set
            {
                statPages = value;
                RaisePropertyChanged("StatPages");
            }
        }

        public StatPageViewModel FirstStatPage
        {
            get { return StatPages.FirstOrDefault(); }
        }

        public StatPageViewModel SelectedStatPage
        {
            get => selectedStatPage;
            set
            {
                // Collects only when a different page object is chosen and not during SetModel.
                bool collectGarbage = !ReferenceEquals(selectedStatPage, value) && !isSettingModel;
                selectedStatPage = value;
                // The field is assigned before IsSelected is set, so any reentry through
                // StatPage_Selected with the same page sees no change and skips a second
                // collection.
                if (value != null && !value.IsSelected)
                {
                    value.IsSelected = true;
                }
                RaisePropertyChanged("SelectedStatPage");
                if (collectGarbage)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }

        public PopupTabsPlacement TabsPlacement
        {
            get => tabsPlacement;
            set
            {
                tabsPlacement = value;
                RaisePropertyChanged("TabsPlacement");
            }
        }

        public bool IsSmallerTabs
        {
            get => isSmallerTabs;
            set
            {
                isSmallerTabs = value;
                RaisePropertyChanged("IsSmallerTabs");
            }
        }

        public string Background
        {
            get => background;
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        public ColorPickerViewModel BackgroundColorPicker
        {
            get { return backgroundColorPicker; }
            set
            {
                backgroundColorPicker = value;
                RaisePropertyChanged("BackgroundColorPicker");
            }
        }

        public bool IsTabsVertical
        {
            get { return _isTabsVertical; }
            set
            {
                _isTabsVertical = value;
                // Turning vertical on clears bottom. Turning it off falls back to TopLeft only
                // when bottom is not set, so clearing vertical from inside IsTabsBottom's setter
                // leaves BottomLeft intact.
                if (value)
                {
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }
                
                if (!value && !IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }
                
                RaisePropertyChanged("IsTabsVertical");
            }
        }

        public bool IsTabsBottom
        {
            get => _isTabsBottom;
            set
            {
                _isTabsBottom = value;
                if (value)
                {
                    // The nested IsTabsVertical=false sees _isTabsBottom already true, so it
                    // neither resets placement to TopLeft nor calls back into this setter.
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }
                
                if (!value && !IsTabsVertical)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }
                
                RaisePropertyChanged("IsTabsBottom");
            }
        }

        public ICommand AddNewTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }

        /// <summary>
        /// A new command is built on each read; it is enabled only for a page with at least one
        /// filter id.
        /// </summary>
        public RelayCommand<StatPageViewModel> MassClonePageCommand => 
            new RelayCommand<StatPageViewModel>(MassClonePageCommandExecute, x => x != null && x.GetFilterIds().Any());

        /// <summary>
        /// Reads TabsUndoRedoManager when accessed; the constructor assigns it, so these commands
        /// must not be read before construction finishes.
        /// </summary>
        public ICommand TabsUndoCommand => new RelayCommand(TabsUndoRedoManager.Undo, () => TabsUndoRedoManager.HasUndoOperations);

        public ICommand TabsRedoCommand => new RelayCommand(TabsUndoRedoManager.Redo, () => TabsUndoRedoManager.HasRedoOperations);

        /// <summary>
        /// Disabled for the placement already in use.
        /// </summary>
        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand => new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute, a => TabsPlacement != a);

        #endregion

        #region Constructors

        public PopupViewModel(Popup model, object parent) : base(model, false, parent)
        {
            TabsUndoRedoManager = new UndoRedoManager();
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            // Picker changes flow into Background; SetModel pushes the model's value the other
            // way.
            BackgroundColorPicker.SelectedColorChanged += x => Background = x;
            SetModel(model);
            InitCommands();
        }

        private void InitCommands()
        {
            AddNewTabCommand = new RelayCommand(AddNewTabCommandExecute);
            RemoveTabCommand = new RelayCommand<StatPageViewModel>(RemoveTabCommandExecute);
            // Paste is enabled only while the buffer holds a StatPageViewModel.
            PasteCommand = new RelayCommand<StatPageViewModel>(x => { PasteCommandExecute(x); }, x => ZenreVex.Common.Buffer.GetData<StatPageViewModel>() != null);
        }

        #endregion

        #region Commands
        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            // Placement is set, then both flags, which recompute it. For BottomLeft,
            // IsTabsBottom=true keeps BottomLeft, and IsTabsVertical=false leaves it because
            // bottom is set.
            TabsPlacement = placement;
            IsTabsBottom = placement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = placement == PopupTabsPlacement.LeftTop;
        }

        private void AddNewTabCommandExecute()
        {
            // Groups the push made by InsertStatPage into one undo step.
            using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
            {
                StatPageViewModel newStatPage = new StatPageViewModel(new StatPage {Name = "New tab"},
                    new UndoRedoManager(), this);
                AddStatPage(newStatPage);
                // Done after InsertStatPage subscribed to the page's events, so the selection
                // reaches SelectedStatPage through StatPage_Selected.
                newStatPage.IsSelected = true;
            }
        }

        private void PasteCommandExecute(StatPageViewModel target)
        {
            // The new page wraps a clone of the buffered page's model rather than the buffered
            // view model itself.
            StatPageViewModel newStatPage = new StatPageViewModel(ZenreVex.Common.Buffer.GetData<StatPageViewModel>().GetModel().Clone(),
            new UndoRedoManager(), this);
            // Inserts before the target. With three pages and the target at index 1, the pasted
            // page takes index 1 and the target moves to 2. A null or unknown target appends.
            int index = target != null ? StatPages.IndexOf(target) : StatPages.Count;
            if (index < 0)
            {
                index = StatPages.Count;
            }
            InsertStatPage(index, newStatPage);
        }

        private void RemoveTabCommandExecute(StatPageViewModel statPage)
        {
            using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
            {
                var index = StatPages.IndexOf(statPage);
                if (index < 0)
                {
                    return;
                }
                RemoveStatPage(statPage);
                // The page that slid into the removed index is selected; if the last page was
                // removed, its predecessor is. Removing index 2 of three leaves Count 2, so index
                // 1 is selected. Removing the only page selects nothing.
                if (StatPages.Count > index)
                {
                    StatPages[index].IsSelected = true;
                    return;
                }

                if (index > 0)
                {
                    StatPages[index - 1].IsSelected = true;
                }
            }
        }

        private void MassClonePageCommandExecute(StatPageViewModel page)
        {
            // The dialog gets the page's filter ids with zeros and duplicates removed; a null
            // result means the user cancelled.
            var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(page.GetFilterIds().NotEqual(0).Distinct().ToList());
            if (dialogResult == null)
            {
                return;
            }
            var massCloneHelper = new MassCloneHelper();
            // Only Title is copied to the new page; the items are cloned one by one with a single
            // MassCloneHelper shared across all of them.
            StatPageViewModel newStatPage = new StatPageViewModel(new StatPage {Title = page.Title},
                                    new UndoRedoManager(), this);
            // Set before AddStatPage, so InsertStatPage sees IsSelected and assigns
            // SelectedStatPage directly.
            newStatPage.IsSelected = true;
            page.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>()
                .ForEach(x => newStatPage.AddItem(x, true));
            AddStatPage(newStatPage);
        }

        #endregion

        #region Functions

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The inverse is pushed before inserting. Undoing runs RemoveStatPage, which itself
            // pushes an insert at the recorded index, giving redo.
            TabsUndoRedoManager.Push(x => x.RemoveStatPage(statPage), this, "InsertStatPage");
            StatPages.Insert(index, statPage);
            statPage.Selected += StatPage_Selected;
            statPage.Unselected += StatPage_Unselected;
            if (statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }
            // Reassigns ownership so pasted or mass-cloned pages report this popup as parent.
            statPage.Parent = this;
        }

        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // Captured before removal so undo reinserts the page at its original position.
            var index = StatPages.IndexOf(statPage);
            TabsUndoRedoManager.Push(x => x.InsertStatPage(index, statPage), this, "RemoveStatPage");
            StatPages.Remove(statPage);
            statPage.Selected -= StatPage_Selected;
            statPage.Unselected -= StatPage_Unselected;
        }

        /// <summary>
        /// Returns the space taken by the tab strip. Top tabs reserve 35 at the top, or 20 when
        /// IsSmallerTabs is set; BottomLeft and any other value reserve 50 at the bottom; LeftTop
        /// reserves 50 on the left. IsSmallerTabs matters only for top tabs.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                if (!IsSmallerTabs)
                {
                    return new Thickness(2, 35, 2, 2);
                }
                return new Thickness(2, 20, 2, 2);
            }
            if (TabsPlacement != PopupTabsPlacement.LeftTop)
            {
                return new Thickness(2, 2, 2, 50);
            }
            return new Thickness(50, 2, 2, 2);
        }

        #endregion

        #region Handlers
        private void StatPage_Unselected(StatPageViewModel obj)
        {
            // Any page unselecting clears the selection, whichever page it was.
            SelectedStatPage = null;
        }

        private void StatPage_Selected(StatPageViewModel obj)
        {
            SelectedStatPage = obj;
        }

        #endregion

        #region IParent members

        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        #endregion

        #region IMultipleFiltersContainer members

        /// <summary>
        /// Lazily concatenates every page's ids, keeping zeros and duplicates.
        /// </summary>
        public IEnumerable<int> GetFilterIds()
        {
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return this.StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The copy starts from an empty Popup, so background, tab size and placement are not
            // carried over; pages are cloned in order with the shared helper.
            var newPopup = new PopupViewModel(new Popup(), parent);
            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel)x.MassClone(dialogResult, newPopup, massCloneHelper)));
            return newPopup;
        }

        #endregion
    }
}
