/*
 * Describes a hand's game format as a small value type and renders it as a short label.
 * FromReportHandData copies table size, big blind, currency and straddle from a ReportHandData and
 * derives the betting-structure and cash or tourney flags. ToString then joins the structure,
 * blind and currency with the table size, adding cap and fast tags when those flags are set.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public struct ReportGameType
    {
        /// <summary>
        /// Game - Holdem.
        /// </summary>
        public bool IsHoldem;
        /// <summary>
        /// Game - no limit.
        /// </summary>
        public bool IsNoLimit;
        /// <summary>
        /// Game - pot-limit.
        /// </summary>
        public bool IsPotLimit;
        /// <summary>
        /// Game - limit.
        /// </summary>
        public bool IsLimit;
        /// <summary>
        /// Game - cash.
        /// </summary>
        public bool IsCash;
        /// <summary>
        /// Game - sit-n-go or mtt.
        /// </summary>
        public bool IsTourney;
        /// <summary>
        /// Game - fast-fold.
        /// </summary>
        public bool IsZoom;
        /// <summary>
        /// Custom tag - cap.
        /// </summary>
        public bool IsCap;

        public int TableSize; // 2 for heads up, 6 for 6 max, 9 for full ring
        public int BBAmount; // amount of big blind
        public Currencies Currency;
        public bool HasStraddle;

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            ReportGameType reportGameType = new ReportGameType();
            bool isTourney = data.IsTourney;

            // A hand that began with two players is labelled heads-up whatever the table's seat
            // count, so two players at a 6-seat table gives TableSize 2.
            reportGameType.TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize;
            reportGameType.BBAmount = data.BBAmount;
            reportGameType.Currency = data.Currency;
            reportGameType.HasStraddle = data.HasStraddle;
            // No-limit is not read from the data but inferred as neither limit nor pot-limit.
            reportGameType.IsNoLimit = !data.IsLimit && !data.IsPotLimit;
            reportGameType.IsLimit = data.IsLimit;
            reportGameType.IsPotLimit = data.IsPotLimit;
            reportGameType.IsCash = !isTourney;
            reportGameType.IsTourney = isTourney;
            reportGameType.IsCap = data.IsCap;
            reportGameType.IsZoom = data.IsZoom;

            return reportGameType;
        }

        public override string ToString()
        {
            string tableSize = TableSize == 2 ? "HU" : TableSize + "max";
            string currency = CurrencyExtensions.ToAbbreviation(Currency);
            string gameType;

            // Limit games show the small and big bet by integer division of BBAmount by 100, so
            // BBAmount 250 gives 2 and 4, dropping the remainder.
            if (IsLimit)
                gameType = $"LIM {BBAmount / 100}{currency}/{BBAmount / 100 * 2}{currency}";
            else
            {
                // The prefix is "NL " when IsNoLimit is set and otherwise "PL "; a null straddle
                // string interpolates as empty text.
                string isNoLimitStr = IsNoLimit ? "NL " : IsLimit ? "LIM " : "PL ";
                string hasStraddle = HasStraddle ? ", Straddle" : null;

                gameType = $"{isNoLimitStr}{BBAmount}{currency}{hasStraddle}";
            }

            gameType += $", {tableSize}";

            if (IsCap)
                gameType += ", CAP";

            if (IsZoom)
                gameType += ", Fast";

            return gameType;
        }
    }
}
