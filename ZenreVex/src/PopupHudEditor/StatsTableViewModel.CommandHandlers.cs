/*
 * Holds the command handlers of the stats table editor, which edits a grid of cells that can span
 * several columns and rows. Keyboard input is routed to copy, cut, paste and clone commands or to
 * arrow navigation between neighbouring cells. The handlers add and delete columns and rows, merge
 * and unmerge cells, copy and paste cells and styles, and set cell content. Alongside them are
 * predicates that return false when there is no focused cell, too small a selection or nothing in
 * the shared Common.Buffer. All these parts share Cells, SelectedCells, FocusedCell,
 * HighlightedCells, the table size and UndoRedoManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Microsoft.Win32;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        /// <summary>
        /// Kept in step with each cell's IsHighLighted flag by OnCellHighlightChanged, which never
        /// adds a cell twice.
        /// </summary>
        public List<StatsTableCellViewModel> HighlightedCells;

        public IEnumerable<int> GetSelectedFilterIds()
        {
            // Only selected cells whose Content implements IFilterContainer give an id; the query
            // is lazy, so it reflects the selection at the time it is enumerated.
            return SelectedCells.Select(c => c.Content).OfType<IFilterContainer>().Select(c => c.FilterId);
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The new view model wraps cells cloned from this table's model and shares the same
            // UndoRedoManager, placed under the given parent.
            return new StatsTableViewModel(massCloneHelper.CloneCells(GetModel().Cells, dialogResult,  false), UndoRedoManager, parent);
        }

        public bool CheckOverlay()
        {
            // Throws instead of returning false, so the result is true whenever it returns at all.
            if (HasOverlayedCells())
            {
                throw new InvalidOperationException("Last operation caused overlay of two or more cells");
            }

            return true;
        }

        // Check if there are cells that overlay each other
        public bool HasOverlayedCells()
        {
            // Checks each unordered pair of cells once, as j starts after i; for 4 cells that is 6
            // Intersects calls.
            for (int i = 0; i < Cells.Count; i++)
            {
                var current = Cells[i];
                for (int j = i + 1; j < Cells.Count; j++)
                {
                    var candidate = Cells[j];
                    if (current.Intersects(candidate.Column, candidate.Row, candidate.ColumnSpan, candidate.RowSpan))
                        return true;
                }
            }

            return false;
        }

        private void OnCellHighlightChanged(StatsTableCellViewModel cell)
        {
            if (cell.IsHighLighted)
            {
                // Skipping a cell already in the list keeps it free of duplicates.
                if (HighlightedCells.Contains(cell)) return;
                HighlightedCells.Add(cell);
            }
            else
            {
                HighlightedCells.RemoveIfExists(cell);
            }
        }

        public void UnhighlightAllCells()
        {
            // Works over a copy, since unhighlighting can lead OnCellHighlightChanged to remove
            // cells from HighlightedCells during the loop.
            HighlightedCells.ToList().ForEach(c => c.IsHighLighted = false);
        }

        bool IKeyboardScope.OnKeyPressed(KeyEventArgs e)
        {
            // Modifiers must equal Control alone, so Ctrl+Shift+C does not count as copy; a true
            // result means the key was handled.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // copy
                if (e.Key == Key.C && CopyCommand.CanExecute(null))
                {
                    CopyCommand.Execute(null);
                    return true;
                }

                // cut
                if (e.Key == Key.X && CutCommand.CanExecute(null))
                {
                    CutCommand.Execute(null);
                    return true;
                }

                // paste
                if (e.Key == Key.V && PasteCommand.CanExecute(null))
                {
                    PasteCommand.Execute(null);
                    return true;
                }
            }
            // Shift + X
            else if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // Unlike the Control shortcuts, this branch does not return, so control goes on to
                // the arrow check and the method ends by returning false.
                if (e.Key == Key.X)
                {
                    if (CloneAndReplaceCommand.CanExecute(FocusedCell))
                        CloneAndReplaceCommand.Execute(FocusedCell);
                }
            }

            // Arrow navigation
            if (e.Key.IsArrow() && FocusedCell != null)
            {
                // Stays null when no cell lies in that direction, and the key is then reported as
                // not handled.
                StatsTableCellViewModel neighbour = null;
                if (e.Key == Key.Left)
                {
                    neighbour = GetLeftNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Right)
                {
                    neighbour = GetRightNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Up)
                {
                    neighbour = GetUpperNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Down)
                {
                    neighbour = GetBottomNeightbour(FocusedCell);
                }

                if (neighbour != null)
                {
                    // Focuses the neighbour by its top-left position, whatever its span.
                    FocusCell(neighbour.Column, neighbour.Row);
                    return true;
                }
            }

            // Keys that matched no handled case fall through to here.
            return false;
        }

        /// <returns>Null if there is no neighbour</returns>
        public StatsTableCellViewModel GetLeftNeightbour(StatsTableCellViewModel cell)
        {
            // Matches any cell that ends strictly left of this cell and whose row range, Top
            // inclusive and Bottom exclusive, contains this cell's Row; the first match in Cells
            // order is returned, which need not be the adjacent one.
            return Cells.FirstOrDefault(c => c.Rect().Right < cell.Rect().Left && c.Rect().Top <= cell.Row && cell.Row < c.Rect().Bottom);
        }

        /// <returns>Null if there is no neighbour</returns>
        public StatsTableCellViewModel GetUpperNeightbour(StatsTableCellViewModel cell)
        {
            // Same rule as the left neighbour, turned vertically: the cell must end above this one
            // and cover its Column.
            return Cells.FirstOrDefault(c => c.Rect().Bottom < cell.Rect().Top && c.Rect().Left <= cell.Column && cell.Column < c.Rect().Right);
            
        }

        /// <returns>Null if there is no neighbour</returns>
        public StatsTableCellViewModel GetRightNeightbour(StatsTableCellViewModel cell)
        {
            // Mirror of the left neighbour: the cell must start right of this cell's right edge
            // and cover its Row.
            return Cells.FirstOrDefault(c => c.Rect().Left > cell.Rect().Right && c.Rect().Top <= cell.Row && cell.Row < c.Rect().Bottom);
        }

        /// <returns>Null if there is no neighbour</returns>
        public StatsTableCellViewModel GetBottomNeightbour(StatsTableCellViewModel cell)
        {
            // The cell must start below this cell's bottom edge and cover its Column.
            return Cells.FirstOrDefault(c => c.Rect().Top > cell.Rect().Bottom && c.Rect().Left <= cell.Column && cell.Column < c.Rect().Right);
        }

        private void AddCellFromModel(StatsTableCell cell)
        {
            AddCell(new StatsTableCellViewModel(this, cell, UndoRedoManager, false), false);
        }

        private bool HasNonEmptySelectedCells()
        {
            // Placeholder StatsTableEmptyCellViewModel cells do not count as content.
            return SelectedCells.Any(c => !(c is StatsTableEmptyCellViewModel));
        }

        private void AddColumnBefore()
        {
            AddColumn(FocusedCell.Column);
        }
        private bool CanAddColumnBefore()
        {
            if (FocusedCell == null) return false;
            // A column equal to ColumnsCount is still allowed.
            if (FocusedCell.Column > FocusedCell.ParentTable.ColumnsCount) return false;
            return true;
        }

        private void AddColumnAfter()
        {
            // Column + ColumnSpan is the first column past the cell; for Column 2 with ColumnSpan
            // 3 the new column goes in at 5.
            AddColumn(FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1);
        }
        private bool CanAddColumnAfter()
        {
            if (FocusedCell == null) return false;
            // An index equal to ColumnsCount is allowed, which places the new column after the
            // last one.
            if (FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1 > FocusedCell.ParentTable.ColumnsCount) return false;
            return true;
        }
        private bool CanDeleteColumns()
        {
            if (FocusedCell == null) return false;
            // At least one column must stay in the table.
            if (ColumnsCount <= 1) return false;
            return true;
        }

        private void DeleteSelectedColumns()
        {
            // Reduces the selection to distinct columns so that each column is deleted once.
            DeleteColumns(SelectedCells.Distinct(c => c.Column).ToList());
        }
        private bool IsMultipleSelectionForColumns()
        {
            if (SelectedCells == null) return false;
            // Both multiple-selection predicates use the same test: more than one selected cell,
            // whatever its columns or rows.
            return SelectedCells.Count > 1;
        }

        private void AddRowAbove()
        {
            AddRow(FocusedCell.Row);
        }
        private bool CanAddRowAbove()
        {
            if (FocusedCell == null) return false;
            if (FocusedCell.Row > FocusedCell.ParentTable.RowsCount) return false;
            return true;
        }
        private void AddRowBelow()
        {
            // As for columns, Row + RowSpan is the first row below the cell; Row 1 with RowSpan 2
            // gives 3.
            AddRow(FocusedCell.Row + 1 + FocusedCell.RowSpan - 1);
        }
        private bool CanAddRowBelow()
        {
            if (FocusedCell == null) return false;
            if (FocusedCell.Row + 1 + FocusedCell.RowSpan - 1 > FocusedCell.ParentTable.RowsCount) return false;
            return true;
        }

        private bool CanDeleteRows()
        {
            if (FocusedCell == null) return false;
            // At least one row must stay in the table.
            if (RowsCount <= 1) return false;
            return true;
        }

        private void DeleteSelectedRows()
        {
            DeleteRows(SelectedCells.Distinct(c => c.Row).ToList());
        }

        private bool IsMultipleSelectionForRows()
        {
            if (SelectedCells == null) return false;
            return SelectedCells.Count > 1;
        }

        private void MergeSelectedCells()
        {
            MergeCells(SelectedCells.ToList());
        }
        private bool CanMergeSelectedCells()
        {
            if (SelectedCells == null) return false;
            if (SelectedCells.Count <= 1) return false;
            // Needs at least two cells, and they must together form a rectangle.
            return IsCellsMakeRectangle(SelectedCells);
        }

        private void UnmergeSelectedCells()
        {
            UnmergeCells(SelectedCells.ToList());
        }
        private bool CanUnmergeSelectedCells()
        {
            if (IsSelectionEmpty) return false;
            // Any selected cell that spans more than one column or row can be unmerged.
            return SelectedCells.Any(c => c.ColumnSpan > 1 || c.RowSpan > 1);
        }

        private void CopySelectedCells()
        {
            // The second argument tells a copy (false) from a cut (true).
            CopyCells(SelectedCells, false);
        }
        private bool CanCopySelectedCells()
        {
            if (SelectedCells.Count <= 0) return false;
            return true;
        }

        private void CutSelectedCells()
        {
            CopyCells(SelectedCells, true);
        }
        private bool CanCutSelectedCells()
        {
            if (SelectedCells.Count <= 0) return false;
            return true;
        }

        private bool CanPasteCells()
        {
            // The buffer must hold cells copied from a stats table, and a focused cell must exist.
            if (Common.Buffer.GetData<CopyStatsTableCellsData>() == null) return false;
            if (FocusedCell == null) return false;
            return true;
        }

        private bool CanCopyStyle()
        {
            if (FocusedCell == null) return false;
            // Only a focused cell that has a style gives something to copy.
            return FocusedCell.HasStyle();
        }

        private bool CanPasteStyle()
        {
            if (SelectedCells.Count <= 0) return false;
            // Needs a selection and a CellStyle already in the shared buffer.
            if (!Common.Buffer.HasData<CellStyle>()) return false;
            return true;
        }

        private void ClearSelectedCells()
        {
            ClearCells(SelectedCells);
        }
        private bool CanClearSelectedCells()
        {
            if (SelectedCells.Count <= 0) return false;
            return true;
        }

        private bool HasFocusedCell()
        {
            if (FocusedCell == null) return false;
            return true;
        }

        private void SetNicknameContent(StatsTableCellViewModel cell)
        {
            // Each content setter builds fresh content and replaces whatever the cell held.
            cell.Content = new NicknameCellContentViewModel(new NicknameCellContent(), UndoRedoManager, cell, true);
        }

        private void SetCashWinRateContent(StatsTableCellViewModel cell)
        {
            cell.Content = new CashWinRateContentViewModel(new CashWinRateCellContent(), UndoRedoManager, cell, true);
        }

        private void SetStacksizeContent(StatsTableCellViewModel cell)
        {
            cell.Content = new StacksizeCellContentViewModel(new StacksizeCellContent(), UndoRedoManager, cell, true);
        }

        private void SetEffStacksizeContent(StatsTableCellViewModel cell)
        {
            cell.Content = new EffStacksizeCellContentViewModel(new EffStacksizeCellContent(), UndoRedoManager, cell, true);
        }

        private void SetEffStacksizeVsHeroContent(StatsTableCellViewModel cell)
        {
            cell.Content = new EffStacksizeVsHeroCellContentViewModel(new EffStacksizeVsHeroCellContent(), UndoRedoManager, cell, true);
        }

        private void SetTextContent(StatsTableCellViewModel cell)
        {
            // Unlike the other setters, this one goes through SetContent and passes the table, not
            // the cell, to the content view model.
            cell.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, this, true));
        }

        private void ShiftColumnsLeft(int column)
        {
            // Passes a start one past the given column with a column delta of -1; for column 3 the
            // shift starts at column 4.
            ShiftCells(column + 1, 0, -1, 0);
        }

        private void ShiftRowsUp(int row)
        {
            ShiftCells(0, row + 1, 0, -1);
        }

        private void RemoveCellWithSpan(StatsTableCellViewModel cell)
        {
            // Passes the last column and row the cell covers; Column 2 with ColumnSpan 3 gives
            // column 4.
            RemoveCellConsiderSpan(cell, cell.Column + cell.ColumnSpan - 1, cell.Row + cell.RowSpan - 1);
        }

        private bool IsCellInsideTable(StatsTableCellViewModel cell)
        {
            // Only the top-left position is tested, with strict bounds, so an index equal to
            // ColumnsCount or RowsCount counts as outside.
            return cell.Column < ColumnsCount && cell.Row < RowsCount;
        }

        private bool IsCellInsideBounds(StatsTableCellViewModel cell)
        {
            // Same test as IsCellInsideTable.
            return cell.Column < ColumnsCount && cell.Row < RowsCount;
        }

        private void AddCellActualSize(StatsTableCellViewModel cell)
        {
            // Adds the cell's size to the table totals.
            ActualHeight += cell.ActualHeight;
            ActualWidth += cell.ActualWidth;
        }

        private void OnAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
        {
            // The flag blocks re-entry, so alignment changes raised while the loop runs are
            // ignored rather than applied again.
            if (isApplyingAlignment) return;
            isApplyingAlignment = true;

            // The transaction groups the alignment changes of all selected cells into a single
            // "Set alignment" undo step.
            using (var transaction = new UndoTransaction(UndoRedoManager, "Set alignment"))
            {
                SelectedCells.ForEach(c => c.Alignment = e);
            }

            isApplyingAlignment = false;
        }
    }
}
