using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Where a new stats table goes on the page and its column and row counts.
    /// </summary>
    public class CreateTableCommandParameter
    {
        public CreateTableCommandParameter(double x, double y, int columns, int rows)
        {
            Point = new Point(x, y);
            TableSize = new TableSize { Columns = columns, Rows = rows };
        }

        public Point Point { get; }

        public TableSize TableSize { get; }
    }
}
