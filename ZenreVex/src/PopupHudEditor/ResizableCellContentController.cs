/*
 * Resizes a cell's content by dragging and snaps the result to the table grid. OnDragStarted
 * records the parent cell's bounds in table coordinates. OnDragDelta shifts the resizing container
 * bounds, which are relative to that cell, by those bounds and highlights each other cell whose
 * center falls inside. OnDragCompleted clears the highlights and, if the size changed enough,
 * unmerges the parent cell and merges the covered cells around the content. OnDragStarted has to
 * run first, because both later steps offset by startBounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class ResizableCellContentController : IDragObserver
    {
        private IResizableCellContent cellContent;

        /// <summary>
        /// The parent cell's bounds at drag start; container bounds are shifted by its X and Y to
        /// reach table coordinates.
        /// </summary>
        private Rect startBounds;

        /// <summary>
        /// The cells highlighted by the last delta, kept so later calls can unhighlight those no
        /// longer covered.
        /// </summary>
        private List<StatsTableCellViewModel> highlightedCells;

        public ResizableCellContentController()
        {
            highlightedCells = new List<StatsTableCellViewModel>();
        }

        public IResizableCellContent CellContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cellContent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cellContent = value;
            }
        }

        private StatsTableViewModel ParentTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.CellContent.ParentCell.ParentTable;
            }
        }

        private StatsTableCellViewModel ParentCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.CellContent.ParentCell;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDragCompleted()
        {
            this.highlightedCells.ForEach(x => x.IsHighLighted = false);
            // A change of less than 12.5 in width and less than 9.5 in height counts as no resize
            // and leaves the layout untouched. For example, width 200 to 210 with height 40 to 45
            // returns here.
            bool widthUnchanged = Math.Abs(this.CellContent.ResizingContainerBounds.Width - this.ParentCell.ActualWidth) < 12.5;
            if (widthUnchanged)
            {
                bool heightUnchanged = Math.Abs(this.CellContent.ResizingContainerBounds.Height - this.ParentCell.ActualHeight) < 9.5;
                if (heightUnchanged)
                {
                    return;
                }
            }
            // The parent cell and every cell released by UnmergeCells are reset to their own
            // column width and row height, so the grid is back to single cells before the new
            // merge.
            double actualWidth = this.ParentTable.GetColumnActualWidth(this.ParentCell.Column);
            double actualHeight = this.ParentTable.GetRowActualHeight(this.ParentCell.Row);
            this.ParentCell.ActualWidth = actualWidth;
            this.ParentCell.ActualHeight = actualHeight;
            foreach (StatsTableCellViewModel current in this.ParentTable.UnmergeCells(new StatsTableCellViewModel[] { this.ParentCell }))
            {
                current.ActualWidth = this.ParentTable.GetColumnActualWidth(current.Column);
                current.ActualHeight = this.ParentTable.GetRowActualHeight(current.Row);
            }
            // This time the parent cell is included, so the merge covers every cell whose center
            // lies inside the dragged bounds.
            List<StatsTableCellViewModel> cellsBeyond = this.GetCoveredCells(true);
            if (cellsBeyond.Count > 0)
            {
                // The anchor is the covered cell with the smallest Column + Row. Among (2,3),
                // (3,3) and (2,4) it picks (2,3), which is the top-left cell of a rectangular
                // block.
                StatsTableCellViewModel anchorCell = cellsBeyond.WithMinValue((StatsTableCellViewModel x) => x.Column + x.Row);
                if (this.CellContent.ParentCell != anchorCell)
                {
                    // When the content moves to another cell, its old cell gets a new text content
                    // view model, so the content is not left in two cells.
                    this.CellContent.ParentCell.SetContent(new TextCellContentViewModel(new TextCellContent(), this.CellContent.ParentCell.UndoRedoManager, this.CellContent, true));
                    anchorCell.SetContent(this.CellContent as ViewModelBase);
                }
                this.ParentTable.MergeCells(cellsBeyond);
                // The content is re-parented after the merge so that it belongs to the anchor of
                // the merged block.
                this.CellContent.SetParentCell(anchorCell);
                anchorCell.SetPadding(new Thickness(1.0));
                // This path expects the content to be a PostflopDiagramCellContentViewModel, and
                // the cast fails for other content. If no cells were covered, the content simply
                // stays in its unmerged parent cell.
                this.CellContent.Cast<PostflopDiagramCellContentViewModel>().ContainerMargin = default(Thickness);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDragStarted()
        {
            this.startBounds = this.ParentTable.GetCellBounds(this.ParentCell);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDragDelta()
        {
            List<StatsTableCellViewModel> cellsToHightlight = this.GetCoveredCells(false);
            // The highlighting rectangle is updated only while the dragged bounds stay inside the
            // original cell. It is stored back in cell-relative coordinates.
            Rect rect = this.CellContent.ResizingContainerBounds.GetModel().Shift(this.startBounds.X, this.startBounds.Y);
            if (rect.IsCoveredBy(this.startBounds))
            {
                this.CellContent.HighlightingRectBounds = new RectViewModel(rect.Shift(-this.startBounds.X, -this.startBounds.Y));
            }
            // Cells that are no longer covered are unhighlighted before the new set is marked, and
            // then the new set replaces the tracked list.
            this.highlightedCells.Where(x => !cellsToHightlight.Contains(x)).ForEach(x => x.IsHighLighted = false);
            cellsToHightlight.ForEach(x => x.IsHighLighted = true);
            this.highlightedCells = cellsToHightlight;
        }

        /// <summary>
        /// Returns the cells whose center lies inside the container bounds, in table coordinates; a
        /// cell that only intersects the bounds is left out. For example, bounds from X 0 to 100
        /// exclude a cell spanning 80 to 140, because its center at 110 is outside.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<StatsTableCellViewModel> GetCoveredCells(bool includeParentCell)
        {
            List<StatsTableCellViewModel> list = new List<StatsTableCellViewModel>();
            Rect rectBounds = this.CellContent.ResizingContainerBounds.GetModel().Shift(this.startBounds.X, this.startBounds.Y);
            foreach (StatsTableCellViewModel current in this.ParentTable.GetCellsIntersectingWith(rectBounds))
            {
                if (current != this.ParentCell || includeParentCell)
                {
                    Rect cellBounds = this.ParentTable.GetCellBounds(current);
                    if (rectBounds.Contains(cellBounds.Center()))
                    {
                        list.Add(current);
                    }
                }
            }
            return list;
        }
    }
}
