/*
 * Gives the stats table its layout geometry, selection handling and diagram drop target, working
 * on a grid of cells placed by Column/Row with optional spans. Column widths and row heights are
 * not stored: they are derived each time from the cells' measured ActualWidth/ActualHeight,
 * preferring cells that span one slot. These are summed into column, row and cell rectangles,
 * which area hit tests then use. SelectedCells mirrors each cell's IsSelected, and selection
 * borders are drawn only on the outer edge of a selected block. A diagram drop is placed by
 * clamping its target rectangle inside the grid: OnDragOver highlights that rectangle, and Receive
 * grows, merges and fills it in one undo transaction.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Для отображения сложных характеристик используется таблица.
    /// Таблица состоит из ячеек, по которым могут быть разбиты характеристики.
    /// Текущая область имеет связь с хотбаром таблицы, с помощью которого можно менять селекцию ячеек, соеденяя их в одну.
    /// </summary>
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        /// <summary>
        /// Обновляет рамку выделения у выделенных ячеек.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSelectionBorders()
        {
            //Карта выделенных ячеек [колонка][ряд]
            bool[][] selectionMap = new bool[ColumnsCount][];
            // The map is indexed column first, then row, and sized ColumnsCount by RowsCount, so
            // every marked cell's Column and Row must fall inside the current grid.
            for (int i = 0; i < ColumnsCount; i++)
                selectionMap[i] = new bool[RowsCount];

            // The map is filled completely before any thickness is computed, so each neighbour
            // check below sees the final selection, whatever order SelectedCells is in.
            foreach (StatsTableCellViewModel cell in SelectedCells.Where(CanMarkSelection))
                selectionMap[cell.Column][cell.Row] = true;

            //Граница рисуется только там, где соседняя ячейка не выделена
            foreach (StatsTableCellViewModel cell in SelectedCells.Where(CanShowSelectionBorder))
            {
                int row = cell.Row;
                int column = cell.Column;
                // Each side is 1 unless the neighbour slot on that side is marked; at the table
                // edge the guard skips the lookup and keeps 1. Example: (0,0) and (1,0) selected
                // in a 2x1 table gives (1,1,0,1) and (0,1,1,1), so one outline surrounds the pair.
                double left = column != 0 && selectionMap[column - 1][row] ? 0 : 1;
                double top = row != 0 && selectionMap[column][row - 1] ? 0 : 1;
                double right = column != ColumnsCount - 1 && selectionMap[column + 1][row] ? 0 : 1;
                double bottom = row != RowsCount - 1 && selectionMap[column][row + 1] ? 0 : 1;
                cell.SelectionBorderThickness = new Thickness(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Возвращает реальную ширину ячейки.
        /// </summary>
        /// <param name="column">Колонка ячейки.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetColumnActualWidth(int column)
        {
            // находим ячейки с минимальным colspan, в этих ячейках находим макисмальную ширину.
            int minColSpan = int.MaxValue;
            double actualWidth = 0;
            // Fast path: the first cell that starts at this column and spans one column gives the
            // width directly.
            if (Cells.Any(x => x.Column == column && x.ColumnSpan == 1))
                return Cells.First(x => x.Column == column && x.ColumnSpan == 1).ActualWidth;
            // Otherwise scan every cell whose span covers the column and keep the width of the one
            // with the smallest ColumnSpan; ties keep the first found. Example: a span-3 cell 300
            // wide and a span-2 cell 180 wide both cover column 2, so 180 is returned. If no cell
            // covers the column, the result is 0.
            foreach (StatsTableCellViewModel cell in Cells.Where(cell => cell.Column <= column && cell.Column + cell.ColumnSpan - 1 >= column))
            {
                if (cell.ColumnSpan < minColSpan)
                {
                    minColSpan = cell.ColumnSpan;
                    actualWidth = cell.ActualWidth;
                }
            }
            return actualWidth;
        }

        /// <summary>
        /// Возвращает реальную ширину нескольких ячеек.
        /// </summary>
        /// <param name="startColumn">С какой колонки начинать.</param>
        /// <param name="columnSpan">Количество колонок на которое диапазон ячеек распространяет влияние.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetColumnsActualWidth(int startColumn, int columnSpan)
        {
            double actualWidth = 0;
            // Sums the per-column widths; a columnSpan of zero or less gives 0. Each step rescans
            // Cells.
            for (int i = startColumn; i < startColumn + columnSpan; i++)
            {
                actualWidth += GetColumnActualWidth(i);
            }
            return actualWidth;
        }

        /// <summary>
        /// Возвращает реальную высоту ячейки.
        /// </summary>
        /// <param name="row">Ряд ячейки.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetRowActualHeight(int row)
        {
            // находим ячейки с минимальным rowspan, в этих ячейках находим макисмальную высоту.
            int minRowSpan = int.MaxValue;
            double actualHeight = 0;
            // Same choice as GetColumnActualWidth, but there is no separate pre-check: the scan
            // returns at the first covering cell with RowSpan 1, otherwise the smallest-span
            // height, or 0 when nothing covers the row.
            foreach (StatsTableCellViewModel cell in Cells.Where(cell => cell.Row <= row && cell.Row + cell.RowSpan - 1 >= row))
            {
                if (cell.RowSpan == 1)
                {
                    return cell.ActualHeight;
                }
                if (cell.RowSpan < minRowSpan)
                {
                    minRowSpan = cell.RowSpan;
                    actualHeight = cell.ActualHeight;
                }
            }
            return actualHeight;
        }

        /// <summary>
        /// Возвращает реальную высоту нескольких ячеек.
        /// </summary>
        /// <param name="startRow">Ряд с которого начинать.</param>
        /// <param name="rowSpan">Количество строк на которое диапазон ячеек распространяет влияние.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetRowsActualHeight(int startRow, int rowSpan)
        {
            double actualHeight = 0;
            // Sums the per-row heights; a rowSpan of zero or less gives 0.
            for (int i = startRow; i < startRow + rowSpan; i++)
            {
                actualHeight += GetRowActualHeight(i);
            }
            return actualHeight;
        }

        /// <summary>
        /// Возвращает Rect ярчейки.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetCellBounds(StatsTableCellViewModel cell)
        {
            double left, top;
            left = top = 0;

            // The left edge is the sum of the widths of all columns before the cell's start
            // column, and the top edge is built the same way from rows. Example: widths 50 and 70
            // put a cell at column 2 at left 120. The size is the cell's own measured size.
            for (int j = 0; j < cell.Column; j++)
            {
                left += GetColumnActualWidth(j);
            }

            for (int k = 0; k < cell.Row; k++)
            {
                top += GetRowActualHeight(k);
            }

            Rect bounds = new Rect(left, top, cell.ActualWidth, cell.ActualHeight);

            return bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultActualSize()
        {
            // Zeroes the table's and every cell's measured size, so the width and height getters
            // return 0 until the cells are measured again.
            ActualWidth = ActualHeight = 0.0;
            Cells.ForEach(cell =>
            {
                cell.ActualWidth = 0.0;
                cell.ActualHeight = 0.0;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetColumnBounds(int column)
        {
            double left = 0.0;
            // A column rectangle starts at top 0 and takes the whole table height; GetRowBounds
            // mirrors this with the whole table width.
            for (int i = 0; i < column; i++)
                left += GetColumnActualWidth(i);
            return new Rect(left, 0.0, GetColumnActualWidth(column), ActualHeight);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetRowBounds(int row)
        {
            double top = 0.0;
            for (int i = 0; i < row; i++)
                top += GetRowActualHeight(i);
            return new Rect(0.0, top, ActualWidth, GetRowActualHeight(row));
        }

        /// <summary>
        /// Пересекает ли колонка заданную область.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsColumnIntersectsWith(int col, Rect area)
        {
            // Uses WPF Rect.IntersectsWith against the column's full-height strip.
            return area.IntersectsWith(GetColumnBounds(col));
        }

        /// <summary>
        /// Пересекает ли ряд заданную область.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRowIntersectsWith(int row, Rect area)
        {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// Получить ячейки, которые находятся внутри площади.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
        {
            // A slot is hit when both its column strip and its row strip meet the area. For each
            // hit slot, the cell whose span covers it is yielded, so a merged cell is yielded once
            // per slot it covers. Every hit slot must be covered by some cell, or First throws.
            for (int i = 0; i < ColumnsCount; i++)
            {
                if (!IsColumnIntersectsWith(i, area))
                    continue;

                for (int j = 0; j < RowsCount; j++)
                {
                    if (IsRowIntersectsWith(j, area))
                        yield return Cells.First(cell => cell.Column <= i && cell.Row <= j && cell.Column + cell.ColumnSpan > i && cell.Row + cell.RowSpan > j);
                }
            }
        }

        /// <summary>
        /// Установить границу для выделенных ячеек.
        /// </summary>
        /// <param name="borderOptions">Опции границы.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
        {
            // All border changes happen inside one undo transaction, disposed at the end of the
            // using block, so they undo as a single step.
            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
            {
                foreach (StatsTableCellViewModel cell in SelectedCells)
                {
                    // Thickness is worked out for each cell against the whole selection, using
                    // borderOptions or, when that is null, the template's value; the cell still
                    // receives both arguments.
                    cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
                }
            }
        }
        

        #region Selection
        /// <summary>
        /// Добавляет ячейку в список текущих выделений или убирает из него, смотря по IsSelected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncCellSelection(StatsTableCellViewModel cell)
        {
            // SelectedCells behaves as a set: adding skips duplicates and removing ignores absent
            // cells.
            if (cell.IsSelected)
                SelectedCells.AddIfNotContains(cell);
            else
                SelectedCells.RemoveIfExists(cell);

            // With no focused cell, the dialog is replaced by a fresh one that is not tied to any
            // cell.
            if (FocusedCell == null)
                UpdateAlignmentDialog();
        }

        /// <summary>
        /// Задает фокус ячейке.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFocusedCell(StatsTableCellViewModel cell)
        {
            // The previous focused cell is unflagged before it is replaced. Focusing also selects
            // the cell and binds the alignment dialog to that cell's own dialog.
            if (FocusedCell != null)
            {
                if (FocusedCell.IsFocused)
                    FocusedCell.IsFocused = false;
            }
            FocusedCell = cell;
            SelectedCells.AddIfNotContains(cell);
            AlignmentDialog = cell.AlignmentDialog;
        }

        /// <summary>
        /// Сбросить фокус.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsetFocusedCell(StatsTableCellViewModel cell)
        {
            // Focus is cleared only when the given cell is the one focused, so calls for any other
            // cell leave focus unchanged.
            if (cell == FocusedCell)
                FocusedCell = null;
        }

        /// <summary>
        /// Событие происходит когда был изменен список выделенных ячеек.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectedCellsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // IsSelectionEmpty is recomputed from the count after every collection change.
            IsSelectionEmpty = SelectedCells.Count == 0;
            UpdateDisplayOptionsMarkerOnSelection();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeToCellsChanges(IEnumerable<StatsTableCellViewModel> cells)
        {
            // Each call adds one CellProperty_Changed handler per cell.
            cells.ForEach(cell => cell.PropertyChanged += CellProperty_Changed);
        }

        #endregion

        /// <summary>
        /// Возвращает true, если ячейки образовывают прямоугольник.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
        {
            // An empty list or a single cell never counts as a rectangle.
            if (cells.Count <= 1)
                return false;

            int minColumn, minRow, maxColumn, maxRow;

            // Builds the bounding box from the smallest start column and row and the largest last
            // covered column and row over all cells.
            minColumn = minRow = int.MaxValue;
            maxColumn = maxRow = 0;
            foreach (StatsTableCellViewModel cell in cells)
            {
                if (cell.Column < minColumn)
                    minColumn = cell.Column;
                if (cell.Row < minRow)
                    minRow = cell.Row;
                if (cell.Column + cell.ColumnSpan - 1 > maxColumn)
                    maxColumn = cell.Column + cell.ColumnSpan - 1;
                if (cell.Row + cell.RowSpan - 1 > maxRow)
                    maxRow = cell.Row + cell.RowSpan - 1;
            }

            if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
                return false;


            // Every slot in the box must be covered by some cell, and every cell must lie inside
            // the box. Example: (0,0) and (1,0), each of span 1, give true; (0,0) and (1,1) leave
            // slot (1,0) uncovered and give false. Overlapping cells are not checked for.
            for (int i = minColumn; i <= maxColumn; i++)
            {
                for (int j = minRow; j <= maxRow; j++)
                {
                    if (cells.Any(cell => cell.Column <= i && i <= cell.Column + cell.ColumnSpan - 1 && cell.Row <= j && j <= cell.Row + cell.RowSpan - 1) == false)
                        return false;
                }
            }

            return cells.All(cell => cell.Column >= minColumn && cell.Column + cell.ColumnSpan - 1 <= maxColumn && cell.Row >= minRow && cell.Row + cell.RowSpan - 1 <= maxRow);
        }

        #region Alignment

        /// <summary>
        /// Обновить диалог параметров выравнивания.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAlignmentDialog()
        {
            // Each call creates a new dialog and attaches OnAlignmentChanged to it.
            AlignmentDialog = new AlignmentDialogViewModel();
            AlignmentDialog.AlignmentChanged += OnAlignmentChanged;
        }
        #endregion

        /// <summary>
        /// Событие, возникающее когда у ячейки изменяется контент.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCellContentChanged(StatsTableCellViewModel cell)
        {
        }

        #region Cell Drop

        /// <summary>
        /// Событие происходит, когда ячейка перенесена на другую ячейку не внутрии таблицы.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
        {
            // Uses the same clamped rectangle as Receive, so the highlighted cells are exactly the
            // ones a drop will merge.
            IntRect rectToPositionPastedCells = GetCellsToInsertPostlopDiagram(dragInfo);
            var cellsToHighlight = GetCells(rectToPositionPastedCells).ToList();
            cellsToHighlight.ForEach(x => { x.IsFocusedForDropTarget = true; });
            // Only cells that left the highlighted area are reset. dropTargetCells keeps the current
            // set for the next drag-over and for Receive.
            dropTargetCells.Where(x => !cellsToHighlight.Contains(x)).ForEach(x => x.IsFocusedForDropTarget = false);
            dropTargetCells = cellsToHighlight;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(PostflopDiagramDragInfo dragInfo)
        {
            // Growing the table, merging, setting content, alignment and padding all share one
            // undo transaction.
            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
            {
                // Определяем, в какую область ставить перетаскиваемые клетки.
                IntRect rectToPositionPastedCells = GetCellsToInsertPostlopDiagram(dragInfo);
                // Проверяем, нужно ли расширить таблицу.
                while (ColumnsCount < rectToPositionPastedCells.Width)
                {
                    // Columns are appended after the last one until the count reaches the block
                    // width. Comparing the width alone is enough: when the block is wider than the
                    // table, GetCellsToInsertPostlopDiagram puts it at column 0. Rows below follow
                    // the same rule.
                    AddColumn(ColumnsCount - 1);
                }
                while (RowsCount < rectToPositionPastedCells.Height)
                {
                    AddRow(RowsCount - 1);
                }
                // The cells in the rectangle become one cell that holds the diagram. The highlight
                // is cleared, and stretch alignment with zero padding lets the diagram fill the
                // cell.
                StatsTableCellViewModel cell = MergeCells(GetCells(rectToPositionPastedCells).ToList());
                cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, UndoRedoManager, true));
                dropTargetCells.ForEach(x => x.IsFocusedForDropTarget = false);
                cell.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch);
                cell.SetPadding(new Thickness());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            // The drop position is moved back by any overflow, so the block ends at the last
            // column, then floored at 0. Example: 5 columns, DropColumn 4, Columns 3 gives 4 + (5
            // - 7) = 2, covering columns 2 to 4; Columns 7 gives -2, which becomes 0. Rows use the
            // same rule.
            int dropColumn = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
            int dropRow = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));
            return new IntRect(dropColumn, dropRow, dragInfo.Columns, dragInfo.Rows);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            // The estimate is the count times the minimum content size plus the default cell
            // padding on both sides, for each axis.
            return new Size(
                columns * (StatsTableCellViewModel.MinContentWidth + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                rows * (StatsTableCellViewModel.MinContentHeight + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom)
                );
        }

        #endregion

        public IEnumerable<int> GetFilterIds()
        {
            // Yields FilterId from cells whose content implements IFilterContainer; OfType skips
            // other and null content, and duplicate ids are kept.
            return Cells.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId);
        }
    }
}
