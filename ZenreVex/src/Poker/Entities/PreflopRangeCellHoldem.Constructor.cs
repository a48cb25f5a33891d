using System.Collections.Generic;
using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    public partial class PreflopRangeCellHoldem
    {
        public PreflopRangeCellHoldem(byte cellNmb)
        {
            _cellNmb = cellNmb;
            // Cells 0..168 form a 13x13 grid. Cell 14 is row 1, column 1, a pair. Cells above the
            // diagonal (row < column) are suited.
            _row = cellNmb % 13;
            _column = cellNmb / 13;
            _isPair = _row == _column;
            _isSuit = _row < _column;
            _isOffsuit = _row > _column;
            _weight = PreflopDiagramHelper.GetCellWeight(cellNmb);

            char rank1 = PreflopDiagramHelper.Ranks[System.Math.Min(_row, _column)], rank2 = PreflopDiagramHelper.Ranks[System.Math.Max(_row, _column)];
            const string suits = "cdhs";
            _possibleHands = new List<string>();
            // A pair takes only s2 > s1 (6 combos), suited takes s1 == s2 (4), offsuit the other
            // 12.
            for (int s1 = 0; s1 < 4; s1++)
                for (int s2 = _isPair ? s1 + 1 : 0; s2 < 4; s2++)
                    if (_isSuit == (s1 == s2) || _isPair)
                        _possibleHands.Add($"{rank1}{suits[s1]}{rank2}{suits[s2]}");
        }
    }
}
