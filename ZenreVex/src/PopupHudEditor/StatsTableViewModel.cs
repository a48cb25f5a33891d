/*
 * Holds the table's grid state (cells, selection, focus, column and row counts, measured size) and
 * the structural edits on that grid. SetModel rebuilds the cells from a model and fills uncovered
 * slots with empty cells, while GetModel builds a fresh model from the current cells. Row, column,
 * shift and style edits record undo steps through UndoRedoManager, mostly inside an
 * UndoTransaction, so one undo reverts one edit. Cell focus, selection and display-option events
 * pass through private handlers that update the shared FocusedCell and SelectedCells.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel
    {
        private int rowsCount;
        private int columnsCount;
        private bool isApplyingAlignment;
        private double actualWidth;
        private double actualHeight;
        private StatsTableCellViewModel focusedCell;
        private AlignmentDialogViewModel alignmentDialog;
        /// <summary>
        /// Starts true because SelectedCells is empty at construction. SelectedCellsListChanged
        /// keeps it in step afterwards.
        /// </summary>
        private bool isSelectionEmpty = true;

        /// <summary>
        /// The undo manager, HighlightedCells and the selection handler are all set up before
        /// SetModel runs, so they are ready when the first cells are added.
        /// </summary>
        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            HighlightedCells = new List<StatsTableCellViewModel>();
            SelectedCells.CollectionChanged += SelectedCellsListChanged;
            CreateCommands();
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<StatsTableCellViewModel> Cells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        public ObservableCollection<StatsTableCellViewModel> SelectedCells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        public StatsTableCellViewModel FocusedCell
        {
            get => focusedCell;
            set { focusedCell = value; RaisePropertyChanged(nameof(FocusedCell)); }
        }

        public int ColumnsCount
        {
            get => columnsCount;
            set { columnsCount = value; RaisePropertyChanged(nameof(ColumnsCount)); }
        }

        public int RowsCount
        {
            get => rowsCount;
            set { rowsCount = value; RaisePropertyChanged(nameof(RowsCount)); }
        }

        public double ActualWidth
        {
            get => actualWidth;
            set { actualWidth = value; RaisePropertyChanged(nameof(ActualWidth)); }
        }

        public double ActualHeight
        {
            get => actualHeight;
            set { actualHeight = value; RaisePropertyChanged(nameof(ActualHeight)); }
        }

        public AlignmentDialogViewModel AlignmentDialog
        {
            get => alignmentDialog;
            set { alignmentDialog = value; RaisePropertyChanged(nameof(AlignmentDialog)); }
        }

        public bool IsSelectionEmpty
        {
            get => isSelectionEmpty;
            set { isSelectionEmpty = value; RaisePropertyChanged(nameof(IsSelectionEmpty)); }
        }

        /// <summary>
        /// Fills missing slots (not covered by a cell or a span) with empty cells.
        /// </summary>
        public override void SetModel(StatsTable model)
        {
            // Cells is copied with ToList because RemoveCellSilently removes from it during the
            // loop. The counts are set before cells are added, so the fill loop below walks the
            // new grid size.
            Cells.ToList().ForEach(RemoveCellSilently);
            ColumnsCount = model.ColumnCount;
            RowsCount = model.RowCount;
            model.Cells.ForEach(AddCellFromModel);
            // A slot counts as covered when a cell's half-open span ranges contain it. For
            // example, a cell at column 1 with ColumnSpan 2 covers columns 1 and 2, so slot 3 in
            // that row gets a new empty cell unless another cell covers it.
            for (int column = 0; column < ColumnsCount; column++)
                for (int row = 0; row < RowsCount; row++)
                    if (!Cells.Any(x => x.Column <= column && column < x.Column + x.ColumnSpan && x.Row <= row && row < x.Row + x.RowSpan))
                        AddCell(CreateNewCell(column, row), false);
        }

        public override StatsTable GetModel(StatsTable model)
        {
            // The model argument is ignored. A new StatsTable is built from the current counts and
            // cell models.
            return new StatsTable(ColumnsCount, RowsCount, Cells.Select(x => x.GetModel()));
        }

        public event Action<StatsTableCellViewModel> GotFocusedCell;
        public event Action<StatsTableCellViewModel> LostFocusedCell;

        public ICommand AddRowAboveCommand { get; set; }
        public ICommand AddRowBelowCommand { get; set; }
        public ICommand DeleteRowCommand { get; set; }
        public ICommand DeleteRowsCommand { get; set; }
        public ICommand MergeCellsCommand { get; set; }
        public ICommand UnmergeCellsCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand CutCommand { get; set; }
        public ICommand PasteCommand { get; set; }
        public ICommand AddColumnLeftCommand { get; set; }
        public ICommand AddColumnRightCommand { get; set; }
        public ICommand DeleteColumnCommand { get; set; }
        public ICommand DeleteColumnsCommand { get; set; }
        public ICommand CopyStyleCommand { get; set; }
        public ICommand PasteStyleCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CreateFilterCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CreateBadgeCommand { get; set; }

        /// <summary>
        /// Cells highlighted as the drop place of a dragged diagram.
        /// </summary>
        private List<StatsTableCellViewModel> dropTargetCells = new List<StatsTableCellViewModel>();

        /// <summary>
        /// True only for a non-null empty cell.
        /// </summary>
        private readonly Func<StatsTableCellViewModel, bool> _emptyCellCanExecute = x => x != null && x.IsEmpty();
        /// <summary>
        /// True for a null cell as well as an empty one.
        /// </summary>
        private readonly Func<StatsTableCellViewModel, bool> _isEmptySelection = x => x == null || x.IsEmpty();
        /// <summary>
        /// False for a null cell, because the null-conditional access yields null content.
        /// </summary>
        private readonly Func<StatsTableCellViewModel, bool> _filterTextCell = x => x?.Content is FilterCellContentViewModel || x?.Content is TextCellContentViewModel;

        private void UnsubscribeFromCellChanges(StatsTableCellViewModel cell)
        {
            cell.PropertyChanged -= CellProperty_Changed;
        }

        /// <summary>
        /// The handler is removed first so that subscribing again cannot attach it twice. It is
        /// re-attached only while the cell is still in Cells.
        /// </summary>
        private void ResubscribeToCellChanges(StatsTableCellViewModel cell)
        {
            cell.PropertyChanged -= CellProperty_Changed;
            if (Cells.Contains(cell))
                SubscribeToCellsChanges(new[] { cell });
        }

        private void CellProperty_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Content are forwarded. Other property changes are ignored here.
            if (e.PropertyName == nameof(StatsTableCellViewModel.Content))
                OnCellContentChanged((StatsTableCellViewModel)sender);
        }

        private void OnCellGotFocus(StatsTableCellViewModel cell)
        {
            // FocusedCell is updated before GotFocusedCell is raised, so listeners already see the
            // new focus.
            SetFocusedCell(cell);
            GotFocusedCell?.Invoke(cell);
        }

        private void OnCellLostFocus(StatsTableCellViewModel cell)
        {
            // UnsetFocusedCell clears FocusedCell only if this cell holds the focus. The event is
            // raised either way.
            UnsetFocusedCell(cell);
            LostFocusedCell?.Invoke(cell);
        }

        private void OnCellSelectionChanged(StatsTableCellViewModel cell)
        {
            SyncCellSelection(cell);
        }

        private void OnCellDisplayOptionsChanged(StatsTableCellViewModel cell)
        {
            UpdateDisplayOptionsMarkerOnSelection();
        }

        private void UpdateDisplayOptionsMarkers(IEnumerable<StatsTableCellViewModel> cells)
        {
            // The marker is shown only on a focused cell whose display options differ from their
            // defaults. Every other cell in the sequence has it hidden.
            cells.ForEach(x => x.IsDisplayOptionsMarkerShown = x.IsFocused && !x.DisplayOptions.GetModel().IsDefault());
        }

        /// <summary>
        /// Both predicates delegate to IsCellInsideTable, so UpdateSelectionBorders neither marks
        /// nor outlines cells that lie outside the grid.
        /// </summary>
        private bool CanMarkSelection(StatsTableCellViewModel cell) => IsCellInsideTable(cell);

        private bool CanShowSelectionBorder(StatsTableCellViewModel cell) => IsCellInsideTable(cell);

        /// <summary>
        /// Clones the selected cells with their filters by the criteria the mass clone dialog asks
        /// for, inserting the clones into this table.
        /// </summary>
        private void MassCloneExecute()
        {
            // The filter ids of the selection are de-duplicated before they go to the dialog. A
            // null result skips the clone.
            var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(GetSelectedFilterIds().Distinct().ToList());
            if (dialogResult != null)
                new MassCloneHelper().CloneSelectedCellsInserted(this, dialogResult);
        }

        private void CopyStyleExecute()
        {
            // This reads FocusedCell directly, so it expects a cell to have focus.
            Common.Buffer.SetData(FocusedCell.GetStyle());
        }

        private void PasteStyleExecute()
        {
            // The same buffered style goes to every selected cell inside one transaction. The
            // selection is copied first.
            var style = Common.Buffer.GetData<CellStyle>();
            using (new UndoTransaction(UndoRedoManager, "PasteStyle"))
                SelectedCells.ToList().ForEach(x => x.ApplyStyle(style));
        }

        /// <summary>
        /// Moves the cells at or right of fromColumn and at or below fromRow by the given numbers
        /// of columns and rows.
        /// </summary>
        public void ShiftCells(int fromColumn, int fromRow, int columns, int rows)
        {
            // The inverse is pushed before anything moves. It starts from the shifted origin and
            // uses the negated amounts. For example, ShiftCells(0, 2, 0, 1) pushes ShiftCells(0,
            // 3, 0, -1). Cells are picked by their own Column and Row, so a cell that starts above
            // fromRow stays put even if it spans past it.
            UndoRedoManager.Push(x => x.ShiftCells(fromColumn + columns, fromRow + rows, -columns, -rows), this, nameof(ShiftCells));
            foreach (var cell in Cells.Where(x => x.Column >= fromColumn && x.Row >= fromRow).ToList())
            {
                cell.Column += columns;
                cell.Row += rows;
            }
        }

        /// <summary>
        /// Inserts an empty row at index row; cells spanning over it grow by one row.
        /// </summary>
        public void AddRow(int row)
        {
            using (new UndoTransaction(UndoRedoManager, nameof(AddRow)))
            {
                // Cells at or below the row move down before the count grows. A cell that starts
                // above the row and reaches past it grows instead. For example, inserting at row 2
                // stretches a cell at row 1 with RowSpan 2 to span 3, because 1 < 2 < 3. New cells
                // are added only in the columns that no growing cell covers.
                ShiftCells(0, row, 0, 1);
                SetRowsCount(RowsCount + 1);
                var spanning = Cells.Where(x => x.Row < row && row < x.Row + x.RowSpan).ToList();
                spanning.ForEach(x => x.SetRownSpan(x.RowSpan + 1));
                for (int column = 0; column < ColumnsCount; column++)
                    if (!spanning.Any(x => x.Column <= column && column < x.Column + x.ColumnSpan))
                        AddCell(CreateNewCell(column, row));
            }
        }

        /// <summary>
        /// Inserts an empty column at index column; cells spanning over it grow by one column.
        /// </summary>
        public void AddColumn(int column)
        {
            using (new UndoTransaction(UndoRedoManager, nameof(AddColumn)))
            {
                // This mirrors AddRow for columns. Cells at or right of the column shift first,
                // and cells that straddle it widen instead of getting new cells beside them.
                ShiftCells(column, 0, 1, 0);
                SetColumnsCount(ColumnsCount + 1);
                var spanning = Cells.Where(x => x.Column < column && column < x.Column + x.ColumnSpan).ToList();
                spanning.ForEach(x => x.SetColumnSpan(x.ColumnSpan + 1));
                for (int row = 0; row < RowsCount; row++)
                    if (!spanning.Any(x => x.Row <= row && row < x.Row + x.RowSpan))
                        AddCell(CreateNewCell(column, row));
            }
        }

        /// <summary>
        /// Deletes the rows of the given cells; cells spanning over a deleted row shrink.
        /// </summary>
        public void DeleteRows(List<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(UndoRedoManager, nameof(DeleteRows)))
                foreach (var row in cells.Select(x => x.Row).Distinct().OrderByDescending(x => x))
                {
                    foreach (var cell in Cells.Where(x => x.Row <= row && row < x.Row + x.RowSpan).ToList())
                    {
                        // A multi-row cell that covers the deleted row loses one row of span. A
                        // one-row cell is removed.
                        if (cell.RowSpan > 1)
                            cell.SetRownSpan(cell.RowSpan - 1);
                        else
                            RemoveCell(cell);
                    }
                    ShiftRowsUp(row);
                    SetRowsCount(RowsCount - 1);
                }
        }

        /// <summary>
        /// Deletes the columns of the given cells; cells spanning over a deleted column shrink.
        /// </summary>
        public void DeleteColumns(List<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(UndoRedoManager, nameof(DeleteColumns)))
                foreach (var column in cells.Select(x => x.Column).Distinct().OrderByDescending(x => x))
                {
                    // Columns are handled as rows are above: right to left, with spans shrinking
                    // and single-width cells removed.
                    foreach (var cell in Cells.Where(x => x.Column <= column && column < x.Column + x.ColumnSpan).ToList())
                    {
                        if (cell.ColumnSpan > 1)
                            cell.SetColumnSpan(cell.ColumnSpan - 1);
                        else
                            RemoveCell(cell);
                    }
                    ShiftColumnsLeft(column);
                    SetColumnsCount(ColumnsCount - 1);
                }
        }

        /// <summary>
        /// Puts copies of the cells in the buffer, positioned relative to the block's top-left
        /// cell; a cut clears the source cells when pasted.
        /// </summary>
        public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut)
        {
            // Positions become relative to the block's top-left slot. For example, cells at column
            // 2 row 3 and column 3 row 4 are stored at 0,0 and 1,1. The source origin and the
            // table are kept with them.
            int column = cells.Min(x => x.Column), row = cells.Min(x => x.Row);
            var models = cells.Select(x => x.GetModel(new StatsTableCell()).CloneByProto()).ToList();
            models.ForEach(x => { x.Column -= column; x.Row -= row; });
            Common.Buffer.SetData(new CopyStatsTableCellsData(models, toCut, this, column, row));
        }

        /// <summary>
        /// Places copies of the cells with the focused cell as the block's top-left corner; the
        /// table grows where the block goes past its edges.
        /// </summary>
        public void PasteCells(List<StatsTableCell> cells)
        {
            // FocusedCell is the paste origin, so a focused cell is expected. Each clone is offset
            // by it, and the table grows by appending columns or rows until the clone's span fits.
            // For example, a clone at relative column 1 with span 2, pasted at column 3 into a
            // 4-column table, needs 6 columns, so 2 are added.
            int column = FocusedCell.Column, row = FocusedCell.Row;
            foreach (var model in cells.Select(x => x.CloneByProto()))
            {
                model.Column += column;
                model.Row += row;
                while (model.Column + model.ColumnSpan > ColumnsCount)
                    AddColumn(ColumnsCount);
                while (model.Row + model.RowSpan > RowsCount)
                    AddRow(RowsCount);
                // ReplaceCell puts the new cell at the clone's position.
                ReplaceCell(new StatsTableCellViewModel(this, model, UndoRedoManager, false));
            }
        }

        /// <summary>
        /// Empties the cells' content (undoable).
        /// </summary>
        public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
        {
            // Each cell gets its own new empty text content, set through SetContent. The input is
            // copied to a list first.
            cells.ToList().ForEach(x => x.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, x)));
        }

        private ViewModelBase GetCellContent(StatsTableCellViewModel cell) => cell.Content;

        private void ResetFontOptions(IHasTemplatableFontOptionsViewModel content)
        {
            // The template argument is null, so the reset applies the plain default font options.
            content.FontOptions.SetValuesUndoable(FontOptions.Default, null);
        }

        private void ResetCellOptions(StatsTableCellViewModel cell)
        {
            // Background and border return to their defaults, and the border gets fresh empty
            // BorderOptions.
            cell.Background.SetValuesUndoable(CellBackground.Default, null);
            cell.Border.SetValuesUndoable(new BorderOptions(), null);
        }

        private void RemoveCellSilently(StatsTableCellViewModel cell)
        {
            // The cell is deselected before removal, so it does not remain selected once it has
            // left Cells.
            cell.IsSelected = false;
            Cells.Remove(cell);
        }
    }
}
