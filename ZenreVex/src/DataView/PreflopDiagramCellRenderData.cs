/*
 * Holds what one cell of a 13×13 preflop grid needs for drawing and export: its raise and call
 * hand ids, its position, its colours, its count labels and their font sizes. Everything except
 * the filter-based count is worked out once in the constructor. For colouring, each hand list's
 * density is compared with a given average.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellRenderData
    {
        public List<int> RaiseHands;
        public List<int> CallHands;
        public NicknameRoom Player;
        public bool IsDoubleCell;
        public bool IsRaiseOnlyCell;
        public bool IsCallOnlyCell;
        public String CallColor;
        public String RaiseColor;
        public String CallHandsCountString;
        public String RaiseHandsCountString;
        public String CallHandsCountBrush;
        public String RaiseHandsCountBrush;
        public double RaiseHandsCountFontSize;
        public double CallHandsCountFontSize;
        public int Column;
        public int Row;
        public PreflopDiagramSize Size;
        public double CellEdge;
        public Boolean HasDataToExport;
        private readonly Boolean? _isRaiseFilter;

        const string RAISE_COLOR = "White";
        const string CALL_COLOR = "White";

        public Boolean? IsRaiseFilter => _isRaiseFilter;

        /// <summary>
        /// The cell's colours come from the config's colour ranges (the saved config when null), by
        /// how dense the cell's hands are against the average density: 100 is average, 200 twice
        /// as dense.
        /// </summary>
        public PreflopDiagramCellRenderData(byte cellNmb, List<int> raiseHands, List<int> callHands, double callAverage, double raiseAverage,
            Boolean? isRaiseFilter, NicknameRoom player, bool isDoubleCell, PreflopDiagramSize size, ConfigPreflopDiagram config)
        {
            // Row and Column come from the cell number, for example 27 gives Row 1 and Column 2.
            // The constructor reads both lists' Count, so neither list may be null here.
            config = config ?? ConfigPreflopDiagram.I;
            Row = cellNmb % 13;
            Column = cellNmb / 13;
            RaiseHands = raiseHands;
            CallHands = callHands;
            Player = player;
            IsDoubleCell = isDoubleCell;
            Size = size;
            CellEdge = size.Edge / 13d;
            _isRaiseFilter = isRaiseFilter;
            // Both flags are false when both lists are empty or both have hands.
            IsRaiseOnlyCell = RaiseHands.Count > 0 && CallHands.Count == 0;
            IsCallOnlyCell = CallHands.Count > 0 && RaiseHands.Count == 0;
            int weight = PreflopDiagramHelper.GetCellWeight(cellNmb);
            // Density is hands per weight unit against the average, times 100. For example, 6
            // hands, weight 12 and average 0.25 give 200. If no range matches, the colour falls
            // back to White.
            RaiseColor = ColorRangesHelper.GetColor(config.RaiseColorRanges, RaiseHands.Count / (double)weight / raiseAverage * 100) ?? RAISE_COLOR;
            CallColor = ColorRangesHelper.GetColor(config.CallColorRanges, CallHands.Count / (double)weight / callAverage * 100) ?? CALL_COLOR;
            RaiseHandsCountString = FormatHandsCount(RaiseHands.Count, isDoubleCell);
            CallHandsCountString = FormatHandsCount(CallHands.Count, isDoubleCell);
            RaiseHandsCountBrush = CallHandsCountBrush = "Black";
            // Two counts share a double cell, so each gets a smaller font.
            RaiseHandsCountFontSize = CallHandsCountFontSize = CellEdge * (isDoubleCell ? 0.4 : 0.55);
            // This is computed once, so later edits to the lists or fields do not update it.
            HasDataToExport = BaseFilterHandsCount > 0;
        }

        /// <summary>
        /// This is recomputed through the helper from Row and Column, not taken from the
        /// constructor argument.
        /// </summary>
        public int CellNmb => PreflopDiagramHelper.GetCellNmb(Row, Column);

        public int BaseFilterHandsCount
        {
            get
            {
                // With no filter both lists count. True counts only raises and false only calls. A
                // null list counts as zero.
                if (_isRaiseFilter == null)
                    return (RaiseHands?.Count ?? 0) + (CallHands?.Count ?? 0);
                else
                    return _isRaiseFilter == true ? (RaiseHands?.Count ?? 0) : (CallHands?.Count ?? 0);
            }
        }

        /// <summary>
        /// Double cells switch to "∞" at 1000 and others at 10000, so 1500 shows as "∞" in a double
        /// cell and "1500" in a single one.
        /// </summary>
        private String FormatHandsCount(int count, bool to10K)
        {
            if (to10K)
            {
                if (count >= 1000)
                    return "∞";
            }
            else
            {
                if (count >= 10000)
                    return "∞";
            }

            return count.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This is lazy: call ids come first, then raise ids, and an id in both lists is yielded
        /// twice.
        /// </summary>
        public IEnumerable<int> GetAllHandsIds()
        {
            if (CallHands != null)
                foreach (var id in CallHands)
                    yield return id;

            if (RaiseHands != null)
                foreach (var id in RaiseHands)
                    yield return id;
        }
    }
}
