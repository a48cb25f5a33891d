namespace ZenreVex.DataView
{
    /// <summary>
    /// The 13x13 preflop grid: cell number 13 * column + row, rank index 0 for the ace; pairs on
    /// the diagonal, suited hands above it (row &lt; column), offsuit below.
    /// </summary>
    public static class PreflopDiagramHelper
    {
        public const string Ranks = "AKQJT98765432";

        public static int GetCellNmb(int row, int column) => 13 * column + row;

        /// <summary>
        /// Number of card combinations in the cell: 6 for a pair, 4 suited, 12 offsuit.
        /// </summary>
        public static int GetCellWeight(int cellNmb)
        {
            int row = cellNmb % 13, column = cellNmb / 13;
            return row == column ? 6 : row < column ? 4 : 12;
        }

        /// <summary>
        /// "AA", "AKs" or "AKo".
        /// </summary>
        public static string ToPreflopCellAbbr(int cellNmb)
        {
            int row = cellNmb % 13, column = cellNmb / 13;
            if (row == column)
                return $"{Ranks[row]}{Ranks[row]}";
            return row < column ? $"{Ranks[row]}{Ranks[column]}s" : $"{Ranks[column]}{Ranks[row]}o";
        }
    }
}
