/*
 * Moves and resizes a stats table page item, keeping its cells' padding in step with its size.
 * Shift records its inverse for undo, offsets Bounds, and on a size change applies a per-cell
 * padding delta from CalcDeltaPadding to every cell except postflop diagram cells. CanShift runs
 * the same calculation without changing anything, so a resize that would make padding non-positive
 * can be refused.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using System.Windows;
using System.Runtime.CompilerServices;
using Common;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        private readonly StatsTableViewModel statsTable;
        private readonly UndoRedoManager undoRedoManager;
        private UndoTransaction undoTransaction;

        public StatsTablePageItemViewModel(ZenreVex.Model.StatPageItem model, StatsTableViewModel statsTable, UndoRedoManager undoRedoManager, object parent) : base(model, statsTable, undoRedoManager, parent)
        {
            this.statsTable = statsTable;
            this.undoRedoManager = undoRedoManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanShift(DeltaSize delta)
        {
            // A pure move changes no padding, so it is always allowed.
            if (delta.Width.IsAlmostZero() && delta.Height.IsAlmostZero())
            {
                return true;
            }

            var deltaPadding = CalcDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);

            // Postflop diagram cells are skipped here and in Shift, so their padding neither
            // limits nor follows a resize.
            return statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).All(x => x.Padding.Shift(deltaPadding).IsPositive());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Shift(DeltaSize delta)
        {
            // The inverse is pushed before any change, so undoing replays Shift with the delta
            // multiplied by -1.
            undoRedoManager.Push<StatsTablePageItemViewModel>(self => self.Shift(delta.GetMultiplied(-1)), this, nameof(Shift));

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;

            if (!delta.Width.IsAlmostZero() || !delta.Height.IsAlmostZero())
            {
                var deltaPadding = CalcDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);
                statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).ForEach(x => x.Padding = x.Padding.Shift(deltaPadding));

                // A NaN width or height is left as is, but the padding still changes.
                if (!double.IsNaN(this.Bounds.Width))
                {
                    this.Bounds.Width += delta.Width;
                }

                if (!double.IsNaN(this.Bounds.Height))
                {
                    this.Bounds.Height += delta.Height;
                }
            }

            // Position is rounded to whole units after every shift, so fractional deltas do not
            // build up.
            Bounds.X = Bounds.X.Rounded(0);
            Bounds.Y = Bounds.Y.Rounded(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Thickness CalcDeltaPadding(DeltaSize delta, int columns, int rows)
        {
            Thickness deltaPadding = new Thickness();

            // With X also moved, the width change goes into the first slot, otherwise into the
            // third; height goes into the fourth slot when Y is unchanged, otherwise the second.
            if (!delta.Width.IsAlmostZero())
            {
                if (!delta.X.IsAlmostZero())
                {
                    deltaPadding = deltaPadding.Shift(delta.Width, 0, 0, 0);
                }
                else
                {
                    deltaPadding = deltaPadding.Shift(0, 0, delta.Width, 0);
                }
            }

            if (!delta.Height.IsAlmostZero())
            {
                if (delta.Y.IsAlmostZero())
                {
                    deltaPadding = deltaPadding.Shift(0, 0, 0, delta.Height);
                }
                else
                {
                    deltaPadding = deltaPadding.Shift(0, delta.Height, 0, 0);
                }
            }

            // Example: width +10 with X unchanged gives (0,0,10,0), which is then passed to Divide
            // with the column and row counts.
            return deltaPadding.Divide(columns, rows, columns, rows);
        }
    }

    public class StatsTableThumbViewModel : ObservableObject
    {
        private int index;
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                // Notifies on every set, even when the value is unchanged.
                this.index = value;
                this.RaisePropertyChanged(nameof(this.Index));
            }
        }
    }
}
