/*
 * Holds the data for copying or cutting table cells and computes border thickness for each cell in
 * a stats table. CopyStatsTableCellsData bundles a list of model cells with a cut flag, the source
 * table and the column and row they started at. StatsTableBorderHelper picks which sides of a cell
 * get a border by testing edge adjacency against the other cells in a given list, then scales the
 * chosen sides by the option's edge value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Public fields are set once by the constructor; ToCut distinguishes a cut from a copy.
    /// </summary>
    public class CopyStatsTableCellsData
    {
        #region Constructors

        public CopyStatsTableCellsData(List<Model.StatsTableCell> cells, bool toCut, StatsTableViewModel parentTable,
                                       int initialColumn, int initialRow)
        {
            Cells = cells;
            ToCut = toCut;
            ParentTable = parentTable;
            InitialColumnInParentTable = initialColumn;
            InitialRowInParentTable = initialRow;
        }

        #endregion

        #region Fields

        public List<Model.StatsTableCell> Cells;
        public int InitialColumnInParentTable;
        public int InitialRowInParentTable;
        public StatsTableViewModel ParentTable;
        public bool ToCut;

        #endregion
    }

    public class StatsTableBorderHelper
    {
        #region Methods

        /// <summary>
        /// Returns the border for one cell given its group of cells; BorderTypes.All skips the
        /// neighbour scan and any unhandled type throws NotImplementedException.
        /// </summary>
        public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> cells, BorderOptions options)
        {
            if (options.BorderType == BorderTypes.All)
            {
                return new Thickness(options.EdgeValue);
            }

            var hasLeftNeighbour = false;
            var hasTopNeighbour = false;
            var hasRightNeighbour = false;
            var hasBottomNeighbour = false;

            // Each flag stays true once any other cell touches that side, so the loop's order does
            // not affect the result.
            foreach (var neighbour in cells.NotEqual(cell))
            {
                hasLeftNeighbour = hasLeftNeighbour || IsCellNeighbourOnLeft(cell, neighbour);
                hasTopNeighbour = hasTopNeighbour || IsCellNeighbourOnTop(cell, neighbour);
                hasRightNeighbour = hasRightNeighbour || IsCellNeighbourOnRight(cell, neighbour);
                hasBottomNeighbour = hasBottomNeighbour || IsCellNeighbourOnBottom(cell, neighbour);
            }

            // Outer borders go on the sides with no neighbour. Example: the left cell of a
            // one-row, two-cell group gets left, top and bottom edges but no right edge.
            if (options.BorderType == BorderTypes.Outer)
            {
                return ThicknessHelper.Create(!hasLeftNeighbour, !hasTopNeighbour, !hasRightNeighbour, !hasBottomNeighbour)
                                      .Multiply(options.EdgeValue);
            }

            if (options.BorderType == BorderTypes.LeftOnly)
            {
                return ThicknessHelper.Create(!hasLeftNeighbour, false, false, false).Multiply(options.EdgeValue);
            }

            if (options.BorderType == BorderTypes.TopOnly)
            {
                return ThicknessHelper.Create(false, !hasTopNeighbour, false, false).Multiply(options.EdgeValue);
            }

            if (options.BorderType == BorderTypes.RightOnly)
            {
                return ThicknessHelper.Create(false, false, !hasRightNeighbour, false).Multiply(options.EdgeValue);
            }

            if (options.BorderType == BorderTypes.BottomOnly)
            {
                return ThicknessHelper.Create(false, false, false, !hasBottomNeighbour).Multiply(options.EdgeValue);
            }

            // Inner is the opposite of Outer, drawing only the sides shared with another cell in
            // the list.
            if (options.BorderType == BorderTypes.Inner)
            {
                return ThicknessHelper.Create(hasLeftNeighbour, hasTopNeighbour, hasRightNeighbour, hasBottomNeighbour)
                                      .Multiply(options.EdgeValue);
            }

            if (options.BorderType == BorderTypes.NoBoder)
            {
                return new Thickness();
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// A left neighbour ends exactly where the cell starts, with Column plus ColumnSpan equal
        /// to cell.Column, and shares some rows; checking both Overlaps and IsOverlappedBy covers
        /// either range containing the other. Example: neighbour at column 1 with span 2 touches a
        /// cell at column 3.
        /// </summary>
        public static bool IsCellNeighbourOnLeft(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan == cell.Column && (
                new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(
                    new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0) ||
                new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(
                    new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0));
        }

        /// <summary>
        /// Same test as the left neighbour with rows and columns swapped: the candidate's last row
        /// plus one equals cell.Row.
        /// </summary>
        public static bool IsCellNeighbourOnTop(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan == cell.Row && (
                new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(
                    new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0) ||
                new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(
                    new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0));
        }

        /// <summary>
        /// Reverse of the left test: the cell's end column equals the candidate's start column.
        /// </summary>
        public static bool IsCellNeighbourOnRight(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return cell.Column + cell.ColumnSpan == possibleNeighbourCell.Column && (
                new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(
                    new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0) ||
                new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(
                    new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0));
        }

        /// <summary>
        /// Reverse of the top test: the cell's end row equals the candidate's start row, and the
        /// column spans overlap.
        /// </summary>
        public static bool IsCellNeighbourOnBottom(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return cell.Row + cell.RowSpan == possibleNeighbourCell.Row && (
                new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(
                    new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0) ||
                new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(
                    new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0));
        }

        #endregion
    }
}
