/*
 * Backs one editable page: a title plus an ordered list of positioned items, such as stats tables,
 * notes and hands containers, preflop diagrams and nested tab popups. Every add and remove goes
 * through InsertItem and RemoveItem. Each pushes the inverse undo operation and attaches or
 * detaches the item's selection and cell-focus handlers. Mouse, keyboard, drag and double-click
 * input feed one selection model. selectedElements and the focused element decide what the
 * properties panel shows through SelectedPropertiesProvider. Commands create items at a point or
 * centred on the visible area, copy and paste through Common.Buffer, and mass-apply display
 * options inside single undo transactions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatPageViewModel : ViewModelBase<StatPage>, IDropReceiver<DragInfo>, IUndoRedoScope, IFocusable, ISelectionScope, IParent, IAddTable, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope, IDoubleClickObserver
	{
		public UndoRedoManager UndoRedoManager { get; set; }
		public event Action<StatPageViewModel> Selected;
		public event Action<StatPageViewModel> Unselected;

		/// <summary>
		/// Items and table cells currently selected on this page; each change re-derives
		/// SelectedPropertiesProvider through NotifyElementsCollectionChangedEvent.
		/// </summary>
		ObservableCollection<ISelectable> selectedElements = new ObservableCollection<ISelectable>();

		/// <summary>
		/// Anchor for shift-click range selection. It is set by plain clicks and ctrl-clicks on a
		/// cell. Shift-clicks leave it unchanged, so repeated shift-clicks all extend from the same
		/// anchor.
		/// </summary>
		StatsTableCellViewModel lastSelectedCell;

		/// <summary>
		/// True only while OnSelectionInitiated runs. Setting IsSelected there raises item Selected
		/// and Unselected events and table focus events. This flag makes those handlers skip their
		/// own edits to selectedElements, because OnSelectionInitiated maintains the collection
		/// itself.
		/// </summary>
		bool isSelectionOngoing;

		/// <summary>
		/// UndoRedoManager and StatPageItems must exist before SetModel, which builds item view
		/// models with the manager and adds them. Loading an empty model raises no
		/// CollectionChanged, so the explicit OnCollectionChanged call is what sets
		/// IsItemsCollectionEmpty for a blank page.
		/// </summary>
		public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
		{
			UndoRedoManager = undoRedoManager;
			StatPageItems = new ObservableCollection<StatPageItemViewModel>();
			StatPageItems.CollectionChanged += OnCollectionChanged;
			selectedElements.CollectionChanged += NotifyElementsCollectionChangedEvent;
			InitializeCommands();
			AddTableDialog = new AddTableDialogViewModel(this);
			SetModel(model);
			OnCollectionChanged(this, null);
		}

		/// <summary>
		/// Items are appended with pushUndo false, so loading creates no undo entries. Existing
		/// items are not cleared first.
		/// </summary>
		public override void SetModel(StatPage model)
		{
			Title = model.Title;

			model.StatPageItems.Select(a => StatPageItemViewModelFactory.GetViewModel(a, UndoRedoManager, this)).ForEach(a => AddItem(a, false));
		}

		/// <summary>
		/// Writes title and items into the given model and returns it; items keep their on-page
		/// order.
		/// </summary>
		public override StatPage GetModel(StatPage model)
		{
			model.Title = Title;
			model.StatPageItems = this.StatPageItems.Select(a => a.GetModel()).ToList();

			return model;
		}

		/// <summary>
		/// Shared by all pages. It is shown when at least two display-option holders are selected,
		/// and its options are the source for mass apply and mass replace.
		/// </summary>
		public static DefaultDisplayOptionsProvider DefaultDisplayOptionsProvider = new DefaultDisplayOptionsProvider();

		string title;
		public string Title
		{
			get => title;
			set
			{
				title = value;
				RaisePropertyChanged(nameof(Title));
			}
		}

		ObservableCollection<StatPageItemViewModel> statPageItems;
		public ObservableCollection<StatPageItemViewModel> StatPageItems
		{
			get => statPageItems;
			set
			{
				statPageItems = value;
				RaisePropertyChanged(nameof(StatPageItems));
			}
		}

		public StatPageItemViewModel FirstItem => StatPageItems.FirstOrDefault();

		Point visibleAreaCenter;
		public Point VisibleAreaCenter
		{
			get => visibleAreaCenter;
			set
			{
				visibleAreaCenter = value;
				RaisePropertyChanged(nameof(VisibleAreaCenter));
			}
		}

		StatsTableViewModel selectedStatsTable;
		public StatsTableViewModel SelectedStatsTable
		{
			get => selectedStatsTable;
			set
			{
				selectedStatsTable = value;
				RaisePropertyChanged(nameof(SelectedStatsTable));
			}
		}

		StatsTableViewModel focusedStatsTable;
		public StatsTableViewModel FocusedStatsTable
		{
			get => focusedStatsTable;
			set
			{
				focusedStatsTable = value;
				RaisePropertyChanged(nameof(FocusedStatsTable));
			}
		}

		StatPageItemViewModel selectedStatPageItem;
		public StatPageItemViewModel SelectedStatPageItem
		{
			get => selectedStatPageItem;
			set
			{
				selectedStatPageItem = value;
				RaisePropertyChanged(nameof(SelectedStatPageItem));
			}
		}

		object selectedPropertiesProvider;
		public object SelectedPropertiesProvider
		{
			get => selectedPropertiesProvider;
			set
			{
				selectedPropertiesProvider = value;
				RaisePropertyChanged(nameof(SelectedPropertiesProvider));
			}
		}

		bool wantsReceiveItem = true;
		public bool WantsReceiveItem
		{
			get => wantsReceiveItem;
			set
			{
				wantsReceiveItem = value;
				RaisePropertyChanged(nameof(WantsReceiveItem));
			}
		}

		IFocusable focusedElement = null;
		public IFocusable FocusedElement
		{
			get => focusedElement;
			set
			{
				void updateFocusedCell()
				{
					if (value == null)
					{
						FocusedCell = null;
					}
					else if (value is StatsTableCellViewModel focusedTableCell)
					{
						FocusedCell = focusedTableCell;
					}
				}

				// FocusedCell is only updated on a real change. A non-null focusable that is not a
				// cell leaves FocusedCell as it was.
				if (value != focusedElement)
				{
					focusedElement = value;
					updateFocusedCell();
				}

				RaisePropertyChanged(nameof(FocusedElement));
			}
		}

		StatsTableCellViewModel focusedCell;
		public StatsTableCellViewModel FocusedCell
		{
			get => focusedCell;
			set
			{
				void updateFocusedStatsTable()
				{
					if (value != null)
					{
						FocusedStatsTable = value.ParentTable;
					}
					else
					{
						FocusedStatsTable = null;
					}
				}

				// Setting the cell also moves FocusedStatsTable to that cell's table, or clears it
				// for null.
				focusedCell = value;
				updateFocusedStatsTable();

				RaisePropertyChanged(nameof(FocusedCell));
			}
		}

		bool isSelected;
		public bool IsSelected
		{
			get => isSelected;
			set
			{
				if (isSelected != value)
				{
					isSelected = value;

					if (value)
					{
						// A page selected before its popup subscribes (a mass-cloned page) raises
						// nothing; the popup selects it when the page is inserted.
						Selected?.Invoke(this);
					}
					else
					{
						Unselected?.Invoke(this);
					}
				}

				RaisePropertyChanged(nameof(IsSelected));
			}
		}

		/// <summary>
		/// For a page, focus and selection are the same flag, so UnfocusElement on a focused page
		/// unselects it.
		/// </summary>
		public bool IsFocused
		{
			get => IsSelected;
			set => IsSelected = value;
		}

		bool isHeaderInEditMode;
		public bool IsHeaderInEditMode
		{
			get => isHeaderInEditMode;
			set
			{
				isHeaderInEditMode = value;
				RaisePropertyChanged(nameof(IsHeaderInEditMode));
			}
		}

		public bool IsInnerStatPage
		{
			// True when this page's popup sits inside a page item, meaning a tab page nested in
			// another page. Selection, double-click and Delete handling then return early and
			// leave the work to the outer page.
			get => Parent.Cast<PopupViewModel>().Parent is StatPageItemViewModel;
		}

		AddTableDialogViewModel addTableDialog;
		public AddTableDialogViewModel AddTableDialog
		{
			get => addTableDialog;
			set
			{
				addTableDialog = value;
				RaisePropertyChanged(nameof(AddTableDialog));
			}
		}

		Point contextMenuOpenPoint;
		public Point ContextMenuOpenPoint
		{
			get => contextMenuOpenPoint;
			set
			{
				contextMenuOpenPoint = value;
				RaisePropertyChanged(nameof(ContextMenuOpenPoint));
			}
		}

		bool isItemsCollectionEmpty;
		public bool IsItemsCollectionEmpty
		{
			get => isItemsCollectionEmpty;
			set
			{
				isItemsCollectionEmpty = value;
				RaisePropertyChanged(nameof(IsItemsCollectionEmpty));
			}
		}

		public EditorViewModel Editor => ViewModelTreeHelper.FindParent<EditorViewModel>(this);

		public RelayCommand<Point> AddNotesContainerCommands { get; set; }
		public RelayCommand<Point> AddPreflopDiagramCommand { get; set; }
		public RelayCommand<Point> AddHandsContainerCommand { get; set; }
		public RelayCommand<Point> AddTabsCommand { get; set; }

		public RelayCommand<CreateTableCommandParameter> CreateTableCommand { get; set; }
		public RelayCommand<CreateTableCommandParameter> CreateTableInCenterCommand { get; set; }

		public RelayCommand AddTabsInCenterCommand { get; set; }
		public RelayCommand AddNotesContainerInCenterCommand { get; set; }
		public RelayCommand AddPreflopDiagramInCenterCommand { get; set; }
		public RelayCommand AddHandsContainerInCenterCommand { get; set; }

		public RelayCommand<StatPageItemViewModel> DeleteItemCommand { get; set; }
		public ICommand DeleleSelectedItemsCommand { get; set; }
		public ICommand CopySelectedItemsCommand { get; set; }
		public RelayCommand MassApplyDisplayOptionsCommand { get; set; }
		public RelayCommand MassReplaceDisplayOptionsCommand { get; set; }
		public ICommand CopyPageCommand { get; set; }
		public RelayCommand<Point> PasteCommand { get; set; }

		/// <summary>
		/// This property and MassCloneCommand build a new command object on every read.
		/// </summary>
		public ICommand RenameCommand => new RelayCommand(() => IsHeaderInEditMode = true);

		public ICommand MassCloneCommand => new RelayCommand(MassCloneCommandDialog, MassCloneCommandCanExecute);

		void InitializeCommands()
		{
			AddNotesContainerInCenterCommand = new RelayCommand(AddNotesContainerInCenter);
			CreateTableCommand = new RelayCommand<CreateTableCommandParameter>(CreateTable);
			CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableInCenter);
			AddPreflopDiagramCommand = new RelayCommand<Point>(AddPreflopDiagram);
			AddPreflopDiagramInCenterCommand = new RelayCommand(AddPreflopDiagramInCenter);
			AddHandsContainerCommand = new RelayCommand<Point>(AddHandsContainer);
			AddHandsContainerInCenterCommand = new RelayCommand(AddHandsContainerInCenter);
			// Single delete needs a target and at most one selected item. With two or more
			// selected, the multi-delete command below applies instead.
			DeleteItemCommand = new RelayCommand<StatPageItemViewModel>(RemoveItem, a =>
			{
				if (a != null)
				{
					return StatPageItems.Count(statPageItem => statPageItem.IsSelected) <= 1;
				}
				return false;
			});
			DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItemsExecute, () => StatPageItems.CountAtLeast(2, statPageItem => statPageItem.IsSelected));
			CopySelectedItemsCommand = new RelayCommand(CopySelectedItemsTrigger, () => StatPageItems.Any(x => x.IsSelected));
			AddTabsInCenterCommand = new RelayCommand(AddTabsInCenter);
			AddNotesContainerCommands = new RelayCommand<Point>(AddNotesContainer);

			AddTabsCommand = new RelayCommand<Point>(AddTabs);

			MassApplyDisplayOptionsCommand = new RelayCommand(MassApplyTrigger, HasMultipleSelection);
			MassReplaceDisplayOptionsCommand = new RelayCommand(MassReplaceTrigger, HasMultipleSelection);
			CopyPageCommand = new RelayCommand(CopyPageExecute);
			// Only a list of items counts as pasteable data. CopyPageExecute stores the page
			// itself, which this check does not accept.
			PasteCommand = new RelayCommand<Point>(PasteCommandExecute, a => Common.Buffer.HasData<List<StatPageItemViewModel>>());
		}

		/// <summary>
		/// Each selected provider's current options are merged with the shared defaults through
		/// ReplaceOptions. The result is then set through UndoRedoHelper, so one undo step reverts
		/// every target. Tables owning affected cells are collected once each and refresh their
		/// markers after the transaction closes.
		/// </summary>
		void MassReplaceTrigger()
		{
			var displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

			var statsTables = new List<StatsTableViewModel>();

			using (var transaction = new UndoTransaction(UndoRedoManager, "Mass replace display options"))
			{
				foreach (var displayOptionsProvider in GetSelectedDisplayOptionsProviders())
				{
					{
						UndoRedoHelper.SetModel(displayOptionsProvider.DisplayOptions, displayOptionsProvider.DisplayOptions.GetModel().ReplaceOptions(displayOptions).CloneByProto(),
							UndoRedoManager, new ObjectCopierProto());
					}

					if (displayOptionsProvider is StatsTableCellViewModel cell)
					{
						statsTables.AddIfNotContains(cell.ParentTable);
					}
				}
			}

			statsTables.ForEach(a => a.UpdateDisplayOptionsMarkerOnSelection());
		}

		/// <summary>
		/// Unlike mass replace, each target's options are overwritten wholesale by the defaults.
		/// CloneByProto runs once per target.
		/// </summary>
		void MassApplyTrigger()
		{
			var displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

			var statsTables = new List<StatsTableViewModel>();

			using (var transaction = new UndoTransaction(UndoRedoManager, "Mass apply display options"))
			{
				foreach (var displayOptionsProvider in GetSelectedDisplayOptionsProviders())
				{
					{
						UndoRedoHelper.SetModel(displayOptionsProvider.DisplayOptions, displayOptions.CloneByProto(), UndoRedoManager, new ObjectCopierProto());
					}

					if (displayOptionsProvider is StatsTableCellViewModel cell)
					{
						statsTables.AddIfNotContains(cell.ParentTable);
					}
				}
			}

			statsTables.ForEach(a => a.UpdateDisplayOptionsMarkerOnSelection());
		}

		void DeleteSelectedItemsExecute()
		{
			using (var transaction = new UndoTransaction(UndoRedoManager, "StatPageViewModel.DeleteSelectedItemsExecute"))
			{
				// GetAllItems also reaches items on the selected tab of nested popups, and each
				// item is removed from the page that owns it. ToList materialises the list first,
				// because removal changes the collections being enumerated.
				GetAllItems().Where(a => a.IsSelected).ToList().ForEach(a => ViewModelTreeHelper.FindParent<StatPageViewModel>(a).RemoveItem(a));

				// clear stats tables
				GetAllItems()
					.Select(a => a.Content)
					.OfType<StatsTableViewModel>()
					.ForEach(a => a.ClearCells(a.SelectedCells));
			}
		}

		void PasteCommandExecute(Point point)
		{
			// Each buffered item's model is cloned and wrapped in a new view model, so the pasted
			// item is independent of the copied one. All pasted items get the same top-left point.
			// The existing selection is not cleared first.
			var data = Common.Buffer.GetData<List<StatPageItemViewModel>>();

			if (data != null)
			{
				using (var transaction = new UndoTransaction(UndoRedoManager, "Paste Items"))
				{
					foreach (var item in data)
					{
						var newItem = StatPageItemViewModelFactory.GetViewModel(item.GetModel().CloneByProto(), UndoRedoManager, this);

						newItem.Bounds.X = point.X;
						newItem.Bounds.Y = point.Y;

						this.AddItem(newItem).IsSelected = true;
					}
				}
			}
		}

		void CopyPageExecute()
		{
			Common.Buffer.SetData(this);
		}

		void MassCloneCommandDialog()
		{
			// Filter ids come from selected items' own content and from the cell contents of
			// selected tables. Distinct removes repeats before the dialog sees them.
			var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(StatPageItems.Where(a => a.IsSelected)
				.Select(a => a.Content)
				.OfType<IFilterContainer>()
				.Select(a => a.FilterId)
				.Union(
					StatPageItems.Where(a => a.IsSelected)
						.Select(a => a.Content)
						.OfType<StatsTableViewModel>()
						.SelectMany(a => a.Cells)
						.Select(a => a.Content)
						.OfType<IFilterContainer>()
						.Select(a => a.FilterId))
				.Distinct()
				.ToList());

			var massCloneHelper = new MassCloneHelper();

			// A null dialog result means the dialog was cancelled, and nothing is cloned.
			if (dialogResult == null)
				return;

			var clonedItems = new List<StatPageItemViewModel>();

			// Clones are gathered first and added afterwards. Adding inside this loop would modify
			// StatPageItems while it is being enumerated.
			foreach (var item in StatPageItems)
			{
				if (!item.IsSelected)
					continue;

				clonedItems.Add(item.MassClone(dialogResult, this, massCloneHelper).Cast<StatPageItemViewModel>());
			}

			clonedItems.ForEach(a => AddItem(a, true));
		}

		/// <summary>
		/// Enabled when any selected item holds filter-container or mass-cloneable content.
		/// </summary>
		bool MassCloneCommandCanExecute()
		{
			return StatPageItems.Any(a => a.IsSelected && (a.Content is IFilterContainer || a.Content is IMassCloneable));
		}

		void CopySelectedItemsTrigger()
		{
			var data = StatPageItems.Where(x => x.IsSelected).ToList();

			Common.Buffer.SetData(data);
		}

		public IEnumerable<StatPageItemViewModel> GetAllItems()
		{
			// Recursion follows only the currently selected page of each nested popup, so other
			// tabs' items are excluded; Union drops duplicates.
			return StatPageItems.Union(StatPageItems.Select(a => a.Content).OfType<PopupViewModel>().Select(a => a.SelectedStatPage).NotNull().SelectMany(a => a.GetAllItems()));
		}

		/// <summary>
		/// The new popup starts with one page named "new tab" and takes this page as parent.
		/// </summary>
		public PopupViewModel CreateTabs()
		{
			return new PopupViewModel(new Popup
			{
				StatPages = new List<StatPage>
				{
					new StatPage
					{
						Name = "new tab",
					},
				},
			}, this);
		}

		public IEnumerable<IHasDisplayOptionsViewModel> GetSelectedDisplayOptionsProviders()
		{
			return selectedElements.OfType<IHasDisplayOptionsViewModel>();
		}

		/// <summary>
		/// Offsets are half the default size, so 800×600 tabs centre on VisibleAreaCenter. The same
		/// rule gives notes (400×300) -200,-150 and hands (600×600) -300,-300.
		/// </summary>
		void AddTabsInCenter() => AddTabsCommand.Execute(VisibleAreaCenter.Shift(-400, -300));

		void AddTabs(Point topLeft)
		{
			UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
			{
				Bounds = new Rect(topLeft.X, topLeft.Y, 800, 600),
			}, CreateTabs(), UndoRedoManager, this)).IsSelected = true;
		}

		void AddNotesContainerInCenter() => AddNotesContainerCommands.Execute(VisibleAreaCenter.Shift(-200, -150));

		void AddNotesContainer(Point topLeft)
		{
			UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
			{
				Bounds = new Rect(topLeft.X, topLeft.Y, 400, 300),
			}, new NotesContainerViewModel(new NotesContainer(), null), UndoRedoManager, this)).IsSelected = true;
		}

		void CreateTable(CreateTableCommandParameter parameter)
		{
			// Width and height are left as NaN, and the table starts with no cells. The centred
			// variant estimates the size separately.
			UnselectAllAndAddItem(new StatsTablePageItemViewModel(new StatPageItem
			{
				Bounds = new Rect(parameter.Point.X, parameter.Point.Y, double.NaN, double.NaN),
			}, new StatsTableViewModel(new StatsTable(parameter.TableSize.Columns, parameter.TableSize.Rows, new StatsTableCell[]{}), UndoRedoManager, null), UndoRedoManager, this)).IsSelected = true;
		}

		void AddPreflopDiagram(Point topLeft)
		{
			UnselectAllAndAddItem(new PreflopDiagramPageItemViewModel(new StatPageItem
			{
				Bounds = new Rect(topLeft.X, topLeft.Y, double.NaN, double.NaN),
			}, new PreflopDiagramViewModel(new PreflopDiagramOptions
			{
				SizeId = Config.ConfigPreflopDiagram.I.LastCreatedDiagramSizeId,
			}, UndoRedoManager, null), UndoRedoManager, this)).IsSelected = true;
		}

		/// <summary>
		/// Shifts by half the edge of the diagram size used for the last created diagram, so the
		/// diagram centres on the visible area.
		/// </summary>
		void AddPreflopDiagramInCenter() =>
			AddPreflopDiagramCommand.Execute(VisibleAreaCenter.Shift(
				-PreflopDiagramAllowedSizes.GetPreflopDiagramSize(Config.ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2,
				-PreflopDiagramAllowedSizes.GetPreflopDiagramSize(Config.ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2));

		/// <summary>
		/// For example, an estimated size of 200×100 around centre (500,400) gives top-left
		/// (400,350).
		/// </summary>
		void CreateTableInCenter(CreateTableCommandParameter parameter)
		{
			var editorSize = StatsTableViewModel.GetEstimatedTableSize(parameter.TableSize.Columns, parameter.TableSize.Rows);
			var point = VisibleAreaCenter.Shift(-editorSize.Width / 2, -editorSize.Height / 2);

			CreateTableCommand.Execute(new CreateTableCommandParameter(point.X, point.Y, parameter.TableSize.Columns, parameter.TableSize.Rows));
		}

		void AddHandsContainer(Point topLeft)
		{
			UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
			{
				Bounds = new Rect(topLeft.X, topLeft.Y, 600, 600),
			}, new HandsContainerViewModel(new HandsContainer(), UndoRedoManager, null), UndoRedoManager, this)).IsSelected = true;
		}

		void AddHandsContainerInCenter() => AddHandsContainerCommand.Execute(VisibleAreaCenter.Shift(-300, -300));

		/// <summary>
		/// Clears the selection from the root page down, so once callers set IsSelected the new
		/// item is the only selected one.
		/// </summary>
		public StatPageItemViewModel UnselectAllAndAddItem(StatPageItemViewModel item, bool pushUndo = true)
		{
			UnselectElements();
			return AddItem(item, pushUndo);
		}


		public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool pushUndo = true) =>
		InsertItem(item, this.StatPageItems.Count, pushUndo);

		/// <summary>
		/// The pushed undo operation removes the item, and RemoveItem in turn pushes an insert at
		/// the same index, so the two act as inverses. Table items also forward their cells' focus
		/// events here. Parent is set last.
		/// </summary>
		public StatPageItemViewModel InsertItem(StatPageItemViewModel item, int index, bool pushUndo = true)
		{
			if (pushUndo)
			{
				UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(a => a.RemoveItem(item)), this, "");
			}

			StatPageItems.Insert(index, item);

			item.Selected += OnElementSelected;
			item.Unselected += OnElementUnselect;

			if (item is StatsTablePageItemViewModel statsTablePageItemViewModel)
			{
				statsTablePageItemViewModel.Content.Cast<StatsTableViewModel>().GotFocusedCell += OnCellFocusEvent;
				statsTablePageItemViewModel.Content.Cast<StatsTableViewModel>().LostFocusedCell += OnCellFocusLost;
			}

			item.Parent = this;

			return item;
		}

		/// <summary>
		/// An item not on this page returns without pushing undo or detaching handlers. The undo
		/// operation reinserts at the recorded index, so item order is restored.
		/// </summary>
		public void RemoveItem(StatPageItemViewModel item)
		{
			var index = StatPageItems.IndexOf(item);

			if (index == -1)
				return;

			if (item is StatsTablePageItemViewModel statsTablePageItemViewModel)
			{
				statsTablePageItemViewModel.Content.Cast<StatsTableViewModel>().LostFocusedCell -= OnCellFocusLost;
			}

			UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(a =>
			{
				a.InsertItem(item, index);
			}), this, "");

			StatPageItems.RemoveAt(index);

			item.Selected -= OnElementSelected;
			item.Unselected -= OnElementUnselect;

			if (item is StatsTablePageItemViewModel statsTablePageItemViewModel1)
			{
				statsTablePageItemViewModel1.Content.Cast<StatsTableViewModel>().GotFocusedCell -= OnCellFocusEvent;
			}

			var editor = Editor;
			if (editor != null)
			{
				editor.OnStatPageItemRemoved(item);
			}
		}

		/// <summary>
		/// Selected items and selected cells in this page's tables are counted together. For
		/// example, one selected item plus one selected cell is 1+1=2, so the result is true; one
		/// item alone gives false.
		/// </summary>
		public bool HasMultipleSelection()
		{
			var numberOfSelectedStatPageItems = StatPageItems.Count(a => a.IsSelected);

			if (numberOfSelectedStatPageItems > 1)
			{
				return true;
			}

			var numberOfSelectedCells = StatPageItems.OfType<StatsTablePageItemViewModel>().SelectMany(a => a.Content.Cast<StatsTableViewModel>().SelectedCells).Count();

			if (numberOfSelectedCells > 1)
			{
				return true;
			}

			if (numberOfSelectedCells + numberOfSelectedStatPageItems > 1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Accepts a drag only when it carries a page item.
		/// </summary>
		public bool OnDragOver(DragInfo obj)
		{
			return obj.GetData<StatPageItemViewModel>() != null;
		}

		/// <summary>
		/// The dropped item is placed at the drop point, appended with an undo entry and selected.
		/// </summary>
		public void Receive(DragInfo dragData)
		{
			var pageItem = dragData.GetData<StatPageItemViewModel>();
			if (pageItem != null)
			{
				pageItem.Bounds.X = dragData.DropPoint.X;
				pageItem.Bounds.Y = dragData.DropPoint.Y;

				pageItem.Parent = this;

				this.AddItem(pageItem).IsSelected = true;
			}
		}

		public void OnSelectionInitiated(SelectionInitiatedArgs e)
		{
			if (IsInnerStatPage)
			{
				return;
			}

			// Suppresses the selection handlers' own bookkeeping until the flag is reset at the
			// end.
			isSelectionOngoing = true;

			if (e.IsControlPressed || e.IsShiftPressed)
			{
				// Shift without Ctrl on a cell applies when nothing is selected or the last
				// selected element is a cell. It replaces the selection with the rectangle between
				// the anchor and the clicked cell, and only when both cells are in the same table.
				if (!e.IsControlPressed && e.Source is StatsTableCellViewModel sourceCell && (selectedElements.Count <= 0 || selectedElements.LastOrDefault() is StatsTableCellViewModel))
				{
					UnselectElements();
					UnfocusElement();

					if (lastSelectedCell != null && sourceCell.ParentTable == lastSelectedCell.ParentTable)
					{
						// For example, anchor column 1 row 2 and a click at column 3 row 0 select
						// columns 1–3 by rows 0–2, which is nine cells.
						var minColumn = Math.Min(lastSelectedCell.Column, sourceCell.Column);
						var minRow = Math.Min(lastSelectedCell.Row, sourceCell.Row);

						var maxColumn = Math.Max(lastSelectedCell.Column, sourceCell.Column);
						var maxRow = Math.Max(lastSelectedCell.Row, sourceCell.Row);

						sourceCell.ParentTable.GetCells(minColumn, minRow, maxColumn, maxRow).ForEach(SelectElementAndPromoteToCollection);
					}

					sourceCell.ParentTable.UpdateSelectionBorders();
					FocusedStatsTable = sourceCell.ParentTable;
				}
				else
				{
					// Ctrl, or Shift in the other cases: the focused element first becomes part of
					// the selection, then the clicked element is toggled.
					if (FocusedElement is ISelectable focusedElementSelectable)
					{
						UnfocusElement();
						SelectElementAndPromoteToCollection(focusedElementSelectable);

						if (focusedElementSelectable is StatsTableCellViewModel focusedElementCell)
						{
							focusedElementCell.ParentTable.UpdateSelectionBorders();
						}
					}
					else
					{
						UnfocusElement();
					}

					if (e.Source.IsSelected)
					{
						UnselectElement(e.Source);
					}
					else
					{
						SelectElementAndPromoteToCollection(e.Source);

						if (e.Source is StatsTableCellViewModel statsTableCell)
						{
							lastSelectedCell = statsTableCell;
						}
					}

					if (e.Source is StatsTableCellViewModel cell)
					{
						cell.ParentTable.UpdateSelectionBorders();

						FocusedStatsTable = cell.ParentTable;
					}
				}
			}
			else if (e.Source != FocusedElement)
			{
				if (!e.IsRightButtonPressed)
				{
					UnfocusElement();
					UnselectElements();

					SelectElementAndPromoteToCollection(e.Source);

					if (e.Source is IFocusable focusable)
					{
						FocusElement(focusable);
					}

					if (e.Source is StatsTableCellViewModel clickedCell)
					{
						lastSelectedCell = clickedCell;
					}
				}
				// on right button pressed
				else if (e.Source is StatsTableCellViewModel rightClickedCell && rightClickedCell.ParentTable.SelectedCells.Count <= 1)
				{
					UnfocusElement();
					UnselectElements();

					SelectElementAndPromoteToCollection(rightClickedCell);

					FocusElement(rightClickedCell);
				}
			}

			e.Handled = true;

			isSelectionOngoing = false;
		}

		public void OnDoubleClick()
		{
			if (IsInnerStatPage)
			{
				return;
			}

			// Each entity kind is tried in turn. An editor opens for whichever valid entity id the
			// cell content holds, and text cells also enter edit mode.
			if (FocusedElement is StatsTableCellViewModel cell)
			{
				ShowEntityEditor<Filter>(cell);
				ShowEntityEditor<Badge>(cell);
				ShowEntityEditor<ExpressionStat>(cell);

				if (cell.Content is TextCellContentViewModel textCellContent)
				{
					textCellContent.IsInEditMode = true;
				}
			}
		}

		void ShowEntityEditor<T>(StatsTableCellViewModel cell) where T : MultiEntity
		{
			// Content that is not a container of T yields 0, which is treated as no entity.
			var entityId = (cell.Content as IMultiEntityContainer<T>)?.EntityId ?? 0;

			if (entityId != 0 && MultyEntityExtensions.IsValidEntityId<T>(entityId))
			{
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(MultyEntityExtensions.GetEntity<T>(entityId));
			}
		}

		/// <summary>
		/// SelectedStatsTable keeps pointing at the last selected table after unselection; only
		/// SelectedStatPageItem is cleared on unselect.
		/// </summary>
		void OnElementSelected(StatPageItemViewModel obj)
		{
			if (obj.Content is StatsTableViewModel statsTableViewModel)
			{
				this.SelectedStatsTable = statsTableViewModel;
			}

			SelectedStatPageItem = obj;

			if (isSelectionOngoing) return;

			selectedElements.AddIfNotContains(obj);
		}

		void OnElementUnselect(StatPageItemViewModel obj)
		{
			if (SelectedStatPageItem == obj)
			{
				SelectedStatPageItem = null;
			}

			if (this.isSelectionOngoing)
			{
				return;
			}

			selectedElements.RemoveAll(a => a == obj);
		}

		void OnCellFocusLost(StatsTableCellViewModel focusedCell)
		{
			if (FocusedCell == focusedCell)
			{
				FocusedCell = null;
			}

			if (FocusedElement == focusedCell)
			{
				FocusedElement = null;
			}
		}

		/// <summary>
		/// When a table reports a focused cell outside OnSelectionInitiated, the whole selection
		/// collapses to that one cell, which also becomes the focused element.
		/// </summary>
		void OnCellFocusEvent(StatsTableCellViewModel cell)
		{
			if (isSelectionOngoing)
			{
				return;
			}

			UnselectElements();

			UnfocusElement();
			selectedElements.Add(cell);
			cell.IsSelected = true;
			FocusedElement = cell;
		}

		/// <summary>
		/// One selected element is shown directly. Two or more display-option holders share the
		/// default provider. Anything else, such as two items with no display options, shows
		/// nothing.
		/// </summary>
		void NotifyElementsCollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (selectedElements.Count == 1)
			{
				SelectedPropertiesProvider = selectedElements[0];
				return;
			}

			if (selectedElements.Count > 0 && selectedElements.CountAtLeast(2, a => a is IHasDisplayOptionsViewModel))
			{
				SelectedPropertiesProvider = DefaultDisplayOptionsProvider;
			}
			else
			{
				SelectedPropertiesProvider = null;
			}
		}

		void UnfocusElement()
		{
			if (FocusedElement != null)
			{
				FocusedElement.IsFocused = false;
			}

			FocusedElement = null;
		}

		void FocusElement(IFocusable element)
		{
			element.IsFocused = true;
			FocusedElement = element;
		}

		/// <summary>
		/// Starts from the root page, so selections on nested tab pages are cleared as well.
		/// </summary>
		void UnselectElements()
		{
			var rootStatPage = ViewModelTreeHelper.FindRootParent<StatPageViewModel>(this);

			if (rootStatPage != null)
			{
				rootStatPage.UnselectAllAndChilds();
			}
		}

		void SelectElementAndPromoteToCollection(ISelectable element)
		{
			element.IsSelected = true;
			selectedElements.AddIfNotContains(element);
		}

		void UnselectElement(ISelectable element)
		{
			element.IsSelected = false;
			selectedElements.RemoveIfExists(element);
		}

		public IEnumerable<int> GetFilterIds()
		{
			// Union merges direct filter ids with those from multi-filter content and drops
			// repeats.
			return StatPageItems.Select(a => a.Content).OfType<IFilterContainer>().Select(a => a.FilterId)
				.Union(StatPageItems.Select(a => a.Content).OfType<IMultipleFiltersContainer>().SelectMany(a => a.GetFilterIds()));
		}

		/// <summary>
		/// Clones every item, not just selected ones. Each AddItem pushes an undo entry onto the
		/// shared manager.
		/// </summary>
		public global::Common.ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
		{
			var newStatPage = new StatPageViewModel(new StatPage { Title = Title }, UndoRedoManager, parent);

			StatPageItems.ForEach(a => newStatPage.AddItem(a.MassClone(dialogResult, newStatPage, massCloneHelper).Cast<StatPageItemViewModel>()));

			return newStatPage;
		}

		public void UnselectAllAndChilds()
		{
			selectedElements.ToList().ForEach(a => a.IsSelected = false);

			selectedElements.Clear();

			// Only nested pages that are currently selected are descended into.
			StatPageItems.Select(a => a.Content).OfType<PopupViewModel>().SelectMany(a => a.StatPages).Where(a => a.IsSelected).ForEach(a => a.UnselectAllAndChilds());
		}

		public void OnEmptySpaceClick()
		{
			UnselectElements();
			Editor.OnItemInWorkingAreaSelected(this);
		}

		public override string ToString()
		{
			return Title;
		}

		public IEnumerable<object> GetChildren()
		{
			return StatPageItems;
		}

		public void AddTable(int columns, int rows)
		{
			// Places the table where the context menu was opened.
			CreateTableCommand.Execute(new CreateTableCommandParameter(ContextMenuOpenPoint.X, ContextMenuOpenPoint.Y, columns, rows));
		}

		public IEnumerable<StatsTableCellViewModel> GetSelectedCells()
		{
			return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(a => a.Content).OfType<StatsTableViewModel>().SelectMany(a => a.SelectedCells);
		}

		public IEnumerable<StatsTableViewModel> GetStatsTables()
		{
			return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(a => a.Content).Cast<StatsTableViewModel>();
		}

		public IEnumerable<IFilterContainer> GetAllFilterContainers()
		{
			// Despite the name, holds the content of every item; cell contents of tables and
			// nested popups are searched too.
			var popups = StatPageItems.Select(a => a.Content);

			return popups.OfType<IFilterContainer>()
				.Union(popups.OfType<StatsTableViewModel>()
					.SelectMany(a => a.Cells)
					.Select(a => a.Content)
					.OfType<IFilterContainer>())
				.Union((popups.OfType<PopupViewModel>()
					.SelectMany(a => a.GetAllFilterContainers())));
		}

		public bool OnKeyPressed(KeyEventArgs e)
		{
			// Typing a text key or Enter with a focused text cell starts editing, unless the
			// modifier is Ctrl alone or Alt alone. A letter seeds the buffer, uppercase only when
			// Shift alone is held. Enter opens the editor without seeding.
			if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Alt && (KeyExtensions.IsText(e.Key) || e.Key == Key.Return))
			{
				if (FocusedElement is StatsTableCellViewModel cell)
				{
					if (cell.Content is TextCellContentViewModel textCellContent)
					{
						if (e.Key != Key.Return)
						{
							var typedText = KeyExtensions.ToChar(e.Key).ToString().ToUpper();

							textCellContent.EditableCharBuf = Keyboard.Modifiers == ModifierKeys.Shift ? typedText : typedText.ToLower();
						}

						textCellContent.IsInEditMode = true;

						return true;
					}
				}
			}

			// Nested pages stop here, so Delete is handled only by the root page.
			if (IsInnerStatPage)
			{
				return false;
			}

			if (e.Key == Key.Delete)
			{
				DeleleSelectedItemsCommand.Execute(null);

				return true;
			}

			return false;
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The event arguments are ignored, which lets the constructor call this with null.
			IsItemsCollectionEmpty = this.StatPageItems.Count == 0;
		}
	}
}
