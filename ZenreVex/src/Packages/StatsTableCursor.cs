using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.Packages
{
    /// <summary>
    /// A position on a stats table: the cell the builder works at.
    /// </summary>
    public class StatsTableCursor
    {
        private readonly StatsTable _table;
        private StatsTableCell _cell;

        public StatsTableCursor(StatsTable table)
        {
            _table = table;
        }

        public StatsTableCursor To(StatsTableCell cell)
        {
            _cell = cell;
            return this;
        }

        /// <summary>
        /// The cells of the current row to the left of the current cell, nearest first.
        /// </summary>
        public IEnumerable<StatsTableCell> GetLeftCells()
        {
            return _table.Cells.Where(x => x.Row == _cell.Row && x.Column < _cell.Column).OrderByDescending(x => x.Column);
        }
    }
}
