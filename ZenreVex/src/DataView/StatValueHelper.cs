/*
 * Formats statistic values. GetStatValue turns case and opportunity counts into a percentage and
 * its display text. AddPrecedingZeroIfNeeded pads one-character results with a zero, using the HUD
 * or popup setting chosen by the context.
 */
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace ZenreVex.DataView
{
    public class StatValueHelper
    {
        /// <summary>
        /// Only the length is checked, so any one-character string such as "7" becomes "07" when
        /// the matching setting is on, while "--" or "12" pass through unchanged.
        /// </summary>
        public static string AddPrecedingZeroIfNeeded(string statValue, StatisticsViewContext context)
        {
            if ((statValue.Length == 1 && context.IsHud && ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats) 
                || (statValue.Length == 1 && !context.IsHud && ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats))
                return "0" + statValue;

            return statValue;
        }

        public static StatValue GetStatValue(int cases, int opps)
        {
            StatValue statValue = new StatValue
            {
                Cases = cases,
                Opps = opps,
            };

            // With no opportunities the text is "--" and Value stays unset, which avoids dividing
            // by zero.
            if (opps == 0)
            {
                statValue.ValueString = "--";
                return statValue;
            }
            else
            {
                // For example, 3 cases out of 8 opportunities give 37.5.
                statValue.Value = (double)cases / opps * 100.0;

                // A full 100 percent, such as 5 of 5, is shown as "99" when this option is
                // enabled.
                if (ConfigDataViewGeneral.I.Display99InsteadOf100
                    && statValue.Value.Value.IsAlmostEqual(100, 0.000001))
                {
                    statValue.ValueString = "99";
                    return statValue;
                }
            }

            // Values up to the configured threshold keep one decimal and larger ones are rounded
            // to whole numbers. Invariant culture keeps the dot as separator, and Math.Round
            // rounds halves to even, so 2.5 shows as 2.
            if (statValue.Value <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
                statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            else
                statValue.ValueString = Math.Round(statValue.Value.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);

            return statValue;
        }
    }
}
