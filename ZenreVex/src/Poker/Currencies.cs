using System;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Currency of a cash hand or a tournament buy-in; stored in 3 bits.
    /// </summary>
    public enum Currencies
    {
        /// <summary>
        /// Members are stored as their numeric value in 3 bits, so new ones go at the end and there
        /// can be at most eight.
        /// </summary>
        Dollar,
        Euro,
        Pound,
        Yuan,
        Points
    }

    public static class CurrencyExtensions
    {
        public static string ToAbbreviation(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Euro:
                    return "€";
                case Currencies.Pound:
                    return "£";
                case Currencies.Yuan:
                    return "¥";
                case Currencies.Points:
                    return "FPP";
            }
            // Dollar and any value without a case get "$".
            return "$";
        }

        public static AmountUnits ToAmountUnits(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Euro:
                    return AmountUnits.EUR;
                case Currencies.Pound:
                    return AmountUnits.GBP;
                case Currencies.Points:
                    return AmountUnits.Chip;
            }
            // Yuan has no case here and maps to Dollar along with Dollar itself.
            return AmountUnits.Dollar;
        }

        /// <summary>
        /// Throws for units that are not money (chips, big blinds).
        /// </summary>
        public static Currencies ToCurrencyOrCatch(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.Dollar:
                    return Currencies.Dollar;
                case AmountUnits.EUR:
                    return Currencies.Euro;
                case AmountUnits.GBP:
                    return Currencies.Pound;
            }
            throw new ArgumentOutOfRangeException(nameof(units), units, "Not a currency");
        }

        /// <summary>
        /// Converts through dollars with the ratios of ConfigCurrencies; points are not converted.
        /// </summary>
        public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
        {
            // Points have no exchange ratio, so any conversion to or from them returns the value
            // unchanged.
            if (from == to || from == Currencies.Points || to == Currencies.Points)
                return value;
            // Ratios are units of USD per unit of currency. For example, 10 EUR to GBP with ratios
            // 1.1 and 1.25 gives 10 * 1.1 / 1.25 = 8.8.
            return value * ToUsdRatio(from) / ToUsdRatio(to);
        }

        /// <summary>
        /// Computes in double, so precision is lost only in the final cast.
        /// </summary>
        public static float ConvertCurrencies(this float value, Currencies from, Currencies to) =>
            (float)((double)value).ConvertCurrencies(from, to);

        private static double ToUsdRatio(Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Euro:
                    return ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return ConfigCurrencies.I.YuanToUSDRatio;
            }
            // Dollar and Points take ratio 1; Points never reach here from ConvertCurrencies.
            return 1;
        }
    }
}
