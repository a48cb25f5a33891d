/*
 * Holds read-only facts about one preflop range cell: its number, its grid row and column, whether
 * it is a pair, suited or offsuit, a weight, and the hand strings it covers. Each value sits in a
 * readonly field and is exposed only through a getter.
 */
using System.Collections.Generic;

using ZenreVex.DataView;


namespace ZenreVex.Poker.Entities
{
    public partial class PreflopRangeCellHoldem
    {
        /// <summary>
        /// The int is narrowed to byte before the call is passed to the byte constructor.
        /// </summary>
        public PreflopRangeCellHoldem(int cellNmb) : this((byte)cellNmb) { }
        public byte CellNmb { get { return _cellNmb; } }
        public bool IsPair { get { return _isPair; } }
        public int Row { get { return _row; } }
        public int Column { get { return _column; } }
        public bool IsSuit { get { return _isSuit; } }
        public bool IsOffsuit { get { return _isOffsuit; } }
        public int Weight { get { return _weight; } }
        /// <summary>
        /// Returns the stored list itself, so changes made through it alter this cell.
        /// </summary>
        public List<string> PossibleHands { get { return _possibleHands; } }

        public override string ToString()
        {
            // The text depends only on CellNmb, which is turned into its cell abbreviation.
            return PreflopDiagramHelper.ToPreflopCellAbbr(CellNmb);
        }

        #region Private member
        private readonly byte _cellNmb;

        private readonly bool _isPair;
        private readonly int _row;
        private readonly int _column;

        private readonly bool _isSuit;
        private readonly bool _isOffsuit;
        private readonly int _weight;

        private readonly List<string> _possibleHands;
        #endregion
    }
}
