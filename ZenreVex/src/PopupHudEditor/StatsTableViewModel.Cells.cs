/*
 * Manages the cells of a stats table grid: adding, removing, merging and unmerging them, finding
 * them by column and row, selecting them, and adjusting their padding when the table is resized.
 * InsertCell and RemoveCell are the two core operations, and each pushes the other as its undo
 * action. Each also attaches or detaches the cell's focus, selection, display-options and
 * highlight handlers, so a removed cell that is restored by undo comes back fully wired. Merging
 * and unmerging wrap their steps in an UndoTransaction so each undoes as one unit. Position
 * lookups match a cell's top-left Column and Row only, not the area its spans cover.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        #region Public methods

        public void RemoveCell(StatsTableCellViewModel cell)
        {
            if (cell == null) return;
            // The position is captured before removal so that the undo action puts the cell back
            // at the same place in Cells.
            var index = Cells.IndexOf(cell);
            UnsubscribeFromCellChanges(cell);
            // Selection is cleared while the cell is still in Cells and its Unselected handler is
            // still attached.
            cell.IsSelected = false;
            Cells.Remove(cell);
            // Detach every handler attached in InsertCell, so a removed cell no longer raises
            // events into this table; undo re-inserts it through InsertCell, which re-attaches them.
            cell.GotFocus -= this.OnCellGotFocus;
            cell.LostFocus -= this.OnCellLostFocus;
            cell.Selected -= this.OnCellSelectionChanged;
            cell.Unselected -= this.OnCellSelectionChanged;
            cell.DisplayOptionsChanged -= this.OnCellDisplayOptionsChanged;
            cell.IsHighLightedChanged -= OnCellHighlightChanged;
            HighlightedCells.RemoveIfExists(cell);
            dropTargetCells.RemoveIfExists(cell);

            UndoRedoManager.Push(x => this.InsertCell(index, cell), this, "");
            ResubscribeToCellChanges(cell);
        }
        /// <summary>
        /// Replaces a spanned cell with plain 1x1 cells at each covered position beyond
        /// maxRemovingColumn or maxRemovingRow, then removes the cell itself. For example, a 2x2
        /// cell at (1,1) with limits (1,1) gets new cells at (1,2), (2,1) and (2,2). The returned
        /// list holds only the new cells, so it is empty for a 1x1 cell.
        /// </summary>
        public List<StatsTableCellViewModel> RemoveCellConsiderSpan(StatsTableCellViewModel cellToRemove, int maxRemovingColumn, int maxRemovingRow)
        {
            var removedCells = new List<StatsTableCellViewModel>();

            if (cellToRemove.ColumnSpan == 1 && cellToRemove.RowSpan == 1)
            {
                RemoveCell(cellToRemove);
                return removedCells;
            }

            for (int column = cellToRemove.Column; column <= cellToRemove.Column + cellToRemove.ColumnSpan - 1; column++)
            {
                for (int row = cellToRemove.Row; row <= (cellToRemove.Row + cellToRemove.RowSpan - 1); row++)
                {
                    if (column > maxRemovingColumn || row > maxRemovingRow)
                    {
                        // Each filler cell is appended with its own undo entry, so undoing removes
                        // it again.
                        removedCells.Add(this.AddCell(this.CreateNewCell(column, row), true));
                    }
                }
            }

            RemoveCell(cellToRemove);
            return removedCells;
        }
        public StatsTableCellViewModel AddCell(StatsTableCellViewModel cell, bool pushUndo = true)
        {
            // Appending uses Cells.Count as the index, which InsertCell accepts as the end
            // position.
            return this.InsertCell(this.Cells.Count, cell, pushUndo);
        }
        public StatsTableCellViewModel InsertCell(int index, StatsTableCellViewModel cell, bool pushUndo = true)
        {
            // An index outside 0..Count leaves the table unchanged, and the cell is returned
            // unattached and without a Parent.
            if (Cells.Count < index || index < 0)
                return cell;

            if (pushUndo)
                UndoRedoManager.Push(x => this.RemoveCell(cell), this, "");
            cell.GotFocus += this.OnCellGotFocus;
            cell.LostFocus += this.OnCellLostFocus;
            cell.Selected += this.OnCellSelectionChanged;
            cell.Unselected += this.OnCellSelectionChanged;
            cell.DisplayOptionsChanged += this.OnCellDisplayOptionsChanged;
            cell.IsHighLightedChanged += OnCellHighlightChanged;

            Cells.Insert(index, cell);

            // Parent is set after the cell is in Cells, which ties it to this table.
            cell.Parent = this;

            ResubscribeToCellChanges(cell);

            return cell;
        }
        public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
        {
            // Tuples compare by Column first, then Row, so the kept cell is the leftmost one,
            // topmost within that column.
            var result = cells.WithMinValue(x => Tuple.Create(x.Column, x.Row));
            if (IsCellsMakeRectangle(cells))
                using (var t = new UndoTransaction(UndoRedoManager, "Merge cells"))
                {
                    var lastCell = cells.WithMaxValue(x => Tuple.Create(x.Column, x.Row));
                    // The span runs from the kept cell to the far edge of the last cell. For
                    // example, a kept cell at (0,0) and a 1x1 last cell at (2,1) give ColumnSpan 3
                    // and RowSpan 2. If the cells do not form a rectangle, nothing changes and the
                    // leftmost cell is still returned.
                    result.SetColumnSpan(lastCell.Column + lastCell.ColumnSpan - 1 - result.Column + 1);
                    result.SetRownSpan(lastCell.Row + lastCell.RowSpan - 1 - result.Row + 1);
                    cells.Where(x => x != result).ForEach(this.RemoveCell);
                }
            return result;
        }
        /// <summary>
        /// Each merged cell keeps its top-left position and is shrunk to 1x1, and new cells fill
        /// the rest of its former area. The returned list holds both the new cells and the shrunk
        /// cells.
        /// </summary>
        public List<StatsTableCellViewModel> UnmergeCells(IList<StatsTableCellViewModel> cells)
        {
            using (var t = new UndoTransaction(UndoRedoManager, "UnmergeCells"))
            {
                var addedCells = new List<StatsTableCellViewModel>();
                foreach (var cell in cells.Where(x => x.IsMerged))
                {
                    // Limits equal to the cell's own position fill every covered slot except its
                    // top-left, which the cell itself takes back after it is reinserted.
                    addedCells.AddRange(this.RemoveCellConsiderSpan(cell, cell.Column, cell.Row));
                    cell.SetColumnSpan(1);
                    cell.SetRownSpan(1);
                    InsertCell(GetEstimatedCellIndex(cell.Column, cell.Row), cell);
                    addedCells.Add(cell);
                }

                return addedCells;
            }
        }
        /// <summary>
        /// Finds the index just after the cell whose rows end directly above the position in the
        /// same column. For row 0, it instead finds a cell in the previous column that extends past
        /// RowsCount. For example, a cell at column 2, row 0 with RowSpan 1 puts (2,1) right after
        /// it. With no match, the position is the end of Cells.
        /// </summary>
        public int GetEstimatedCellIndex(int column, int row)
        {
            int i = 0;
            foreach (var item in Cells)
            {
                if (column == item.Column && row == item.Row + item.RowSpan)
                {
                    return i + 1;
                }
                else if (row == 0 && column == item.Column + 1 && (item.Row + item.RowSpan) > RowsCount)
                {
                    return i + 1;
                }
                i++;
            }
            return Cells.Count;
        }
        public StatsTableCellViewModel GetCell(int column, int row)
        {
            // Returns null for a position that is covered by another cell's span but is not its
            // top-left.
            return this.Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
        }
        public StatsTableCellViewModel ReplaceCell(StatsTableCellViewModel cell)
        {
            // Every cell whose top-left falls inside the new cell's rectangle is removed before
            // the new cell is appended.
            this.GetCells(new IntRect(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList().ForEach(x => RemoveCell(x));
            AddCell(cell);
            return cell;
        }
        public void SelectCell(int column, int row, bool toSelect = true)
        {
            // The position must be a cell's top-left, because the overload dereferences the result
            // of GetCell.
            this.SelectCell(this.GetCell(column, row), toSelect);
        }
        public void SelectCell(StatsTableCellViewModel cell, bool toSelect = true)
        {
            cell.IsSelected = toSelect;
        }
        public void SelectCells(int minColumn, int minRow, int maxColumn, int maxRow, bool toSelect = true)
        {
            // Only cells whose selection differs from the target are changed, so cells already in
            // the target state raise nothing.
            this.GetCells(minColumn, minRow, maxColumn, maxRow).Where(x => toSelect ? (x.IsSelected == false) : (x.IsSelected == true)).ToList().ForEach(x => this.SelectCell(x, toSelect));
        }
        public IEnumerable<StatsTableCellViewModel> GetCells(IntRect bounds)
        {
            // Right and Bottom are treated as exclusive, so one is subtracted to get the inclusive
            // bounds that the other overload expects.
            return this.GetCells(bounds.X, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
        }
        public IEnumerable<StatsTableCellViewModel> GetCells(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            return this.Cells.Where(x => ((minColumn <= x.Column) && (x.Column <= maxColumn) && (minRow <= x.Row) && (x.Row <= maxRow)));
        }
        public void UnselectAllCells()
        {
            // The selection is copied before it is cleared cell by cell, and the collection is
            // then emptied explicitly.
            this.SelectedCells.ToList().ForEach(x => x.IsSelected = false);
            this.SelectedCells.Clear();
        }
        public void OnSizeChanged(double widthDelta, double heightDelta)
        {
            foreach (var cell in this.Cells)
            {
                // Each side shifts by half the width or height change split across the columns or
                // rows. For example, widthDelta 40 over 4 columns gives -5 on both the left and
                // right. The new padding is applied only when IsPositive accepts it.
                Thickness p = ThicknessExtentions.Shift(cell.Padding, (-widthDelta / 2 / ColumnsCount), (-heightDelta / 2 / RowsCount), (-widthDelta / 2 / ColumnsCount), (-heightDelta / 2 / RowsCount));
                if (ThicknessExtentions.IsPositive(p)) cell.Padding = p;
            }
        }
        public void OnWidthChanged(double widthDelta, Directions draggingSide)
        {
            foreach (var cell in this.Cells)
            {
                // Only the padding on the dragged side changes, by half the width change per
                // column.
                Thickness p = ThicknessExtentions.Shift(cell.Padding, draggingSide == Directions.Left ? (-widthDelta / 2 / ColumnsCount) : 0, 0, draggingSide == Directions.Right ? (-widthDelta / 2 / ColumnsCount) : 0, 0);
                if (ThicknessExtentions.IsPositive(p)) cell.Padding = p;
            }
        }
        public void OnHeightChanged(double heightDelta, Directions draggingSide)
        {
            foreach (var cell in this.Cells)
            {
                // Only the top or bottom padding changes, matching the dragged side.
                Thickness p = ThicknessExtentions.Shift(cell.Padding, 0, draggingSide == Directions.Top ? (-heightDelta / 2 / RowsCount) : 0, 0, draggingSide == Directions.Bottom ? (-heightDelta / 2 / RowsCount) : 0);
                if (ThicknessExtentions.IsPositive(p)) cell.Padding = p;
            }
        }
        public StatsTableCellViewModel CreateNewCell(int column, int row)
        {
            // A new cell has text content at the given position and no undo entry of its own.
            return new StatsTableCellViewModel(this, new StatsTableCell(column, row, new TextCellContent()), UndoRedoManager, false);
        }
        public IEnumerable<StatsTableCellViewModel> GetWideCells()
        {
            // Only ColumnSpan counts toward being wide; row span is ignored.
            return Cells.Where(x => x.ColumnSpan > 1);
        }
        public void SetColumnsCount(int count)
        {
            // The old value is read from the field and captured before the change, so undo
            // restores the previous count.
            var oldColumnsCount = columnsCount;
            this.UndoRedoManager.Push(x => this.ColumnsCount = oldColumnsCount, this, "");
            ColumnsCount = count;
        }
        public void SetRowsCount(int count)
        {
            var oldRowsCount = rowsCount;
            this.UndoRedoManager.Push(x => this.RowsCount = oldRowsCount, this, "");
            RowsCount = count;
        }
        public bool IsCellsDefault(int startColumn, int startRow, int endColumn, int endRow)
        {
            // A range that contains no cell's top-left yields true.
            return this.Cells.Where(x => x.Column >= startColumn && x.Column <= endColumn && x.Row >= startRow && x.Row <= endRow).All(x => x.IsDefault);
        }
        public StatsTableCellViewModel FocusCell(int column, int row)
        {
            var cell = GetCell(column, row);
            // The position must be a cell's top-left, or the result of GetCell is null.
            cell.IsFocused = true;
            return cell;
        }
        public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells)
        {
            // The list must not be empty. The result is the rightmost cell in the topmost row.
            var top = cells.Min(x => x.Row);
            return cells.Where(x => x.Row == top).WithMaxValue(x => x.Column);
        }
        public void UpdateDisplayOptionsMarkerOnSelection()
        {
            // With 100 or more cells selected, the markers are not updated at all.
            if (SelectedCells.Count >= 100)
                return;

            DisplayOptions firstOptions;
            if (SelectedCells.Count >= 1)
            {
                UpdateDisplayOptionsMarkers(SelectedCells);

                firstOptions = SelectedCells[0].DisplayOptions.GetModel();
                // The marker appears on the top-right selected cell only when every selected cell
                // has the same display options and those options are not the defaults.
                if (!firstOptions.IsDefault() && !SelectedCells.Any(x => !Equals(x.DisplayOptions.GetModel(), firstOptions)))
                    GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = true;
            }
        }
        #endregion
    }
}
