/*
 * Keeps running totals for a win curve: hand count, net, showdown and non-showdown winnings and
 * all-in EV, each in main currency and in big blinds, plus interval length and time played. Hands
 * are folded in one at a time with the ReportHandData + operator, whole vectors merge field by
 * field with +, and - gives the remainder over a shorter period with a scaled hand count. The unit
 * and min/max helpers turn the totals into figures for the chosen units and visible series.
 */
namespace ZenreVex.DataModel
{
	using System;

	using global::Common;
	using Common;
	using Config;
	using DataView;
	using Poker;

	/// <summary>
	/// Структура хранит данные для построения кривой выигрыша
	/// </summary>
	public struct WinGraphVector : IEquatable<WinGraphVector>
	{
		public TimeSpan Period;

		public int HandsCount;

		/// <summary>
		/// Money totals in main currency; when built from hands via +, each hand lands in exactly
		/// one of AtSD or WithoutSD, so those two sum to AmountWon.
		/// </summary>
		public double AmountWon;
		public double AmountWonAtSD;
		public double AmountWonWithoutSD;
		public double AllinEV;

		/// <summary>
		/// The same four totals in big blinds, computed from the hand's unconverted amount divided
		/// by its BBAmount.
		/// </summary>
		public double AmountWonInBB;
		public double AmountWonAtSDInBB;
		public double AmountWonWithoutSDInBB;
		public double AllinEVInBB;

		public TimeSpan TimePlayed;

		public override string ToString()
		{
			return string.Format("{0}; {1};", HandsCount, AmountWon);
		}

		/// <summary>
		/// Adds one hand to a running total.
		/// </summary>
		public static WinGraphVector operator + (WinGraphVector vector, ReportHandData data)
		{
			// The money totals use the converted amount, while the BB figure divides the raw
			// amount by BBAmount; since this is double division, a zero BBAmount gives infinity or
			// NaN rather than throwing.
			var amountWon = data.AmountWon.InMainCurrency(data.Currency);
			var amountWonBB = (double)data.AmountWon / (double)data.BBAmount;

			// Period and TimePlayed are copied unchanged, so a hand adds one to HandsCount but no
			// time. AllinEV adds the actual result plus AllInEvDiff: a hand that won 50 with a
			// diff of -20 adds 30.
			var result = new WinGraphVector
			{
				Period = vector.Period,
				TimePlayed = vector.TimePlayed,
				AmountWonAtSD = vector.AmountWonAtSD,
				AmountWonAtSDInBB = vector.AmountWonAtSDInBB,
				AmountWonWithoutSD = vector.AmountWonWithoutSD,
				AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,
				HandsCount = vector.HandsCount + 1,
				AmountWon = vector.AmountWon + amountWon,
				AmountWonInBB = vector.AmountWonInBB + amountWonBB,

				AllinEV = vector.AllinEV + amountWon + data.AllInEvDiff.InMainCurrency(data.Currency),
				AllinEVInBB = vector.AllinEVInBB + amountWonBB + (double)data.AllInEvDiff / (double)data.BBAmount
			};


			if (data.WentToSd)
			{
				result.AmountWonAtSD			+= amountWon;
				result.AmountWonAtSDInBB		+= amountWonBB;
			}
			else
			{
				result.AmountWonWithoutSD		+= amountWon;
				result.AmountWonWithoutSDInBB	+= amountWonBB;
			}

			return result;
		}

		/// <summary>
		/// Sums every field, Period included, so two intervals merge into one.
		/// </summary>
		public static WinGraphVector operator + (WinGraphVector vector1, WinGraphVector vector2)
		{
			return new WinGraphVector
			{
				Period = vector1.Period + vector2.Period,

				HandsCount = vector1.HandsCount + vector2.HandsCount,

				AmountWon			= vector1.AmountWon + vector2.AmountWon,
				AmountWonAtSD		= vector1.AmountWonAtSD + vector2.AmountWonAtSD,
				AmountWonWithoutSD	= vector1.AmountWonWithoutSD + vector2.AmountWonWithoutSD,
				AllinEV				= vector1.AllinEV + vector2.AllinEV,

				AmountWonInBB			= vector1.AmountWonInBB + vector2.AmountWonInBB,
				AmountWonAtSDInBB		= vector1.AmountWonAtSDInBB + vector2.AmountWonAtSDInBB,
				AmountWonWithoutSDInBB	= vector1.AmountWonWithoutSDInBB + vector2.AmountWonWithoutSDInBB,
				AllinEVInBB				= vector1.AllinEVInBB + vector2.AllinEVInBB,
				TimePlayed				= vector1.TimePlayed + vector2.TimePlayed
			};
		}

		public static WinGraphVector operator - (WinGraphVector vector1, WinGraphVector vector2)
		{
			// Equal periods pass and give a zero Period.
			if (vector1.Period < vector2.Period)
				throw new InvalidOperationException(string.Format("{0} can't has negative {1}", "WinGraphVector", "Period"));

			// Money fields are plain differences, but HandsCount ignores vector2's count and
			// scales vector1's count by the remaining share of its period, rounding half to even.
			// For example, 10 hands over 60 min minus 15 min gives 10 × 0.75 = 7.5, which rounds
			// to 8. A count of 1 stays 1, because scaling could otherwise round it to 0.
			return new WinGraphVector
			{
				Period			= vector1.Period - vector2.Period,
				HandsCount		= vector1.HandsCount == 1
									? 1
									: (int)Math.Round(vector1.HandsCount * (vector1.Period - vector2.Period).Divide(vector1.Period)),
				AmountWon			= vector1.AmountWon - vector2.AmountWon,
				AmountWonAtSD		= vector1.AmountWonAtSD - vector2.AmountWonAtSD,
				AmountWonWithoutSD	= vector1.AmountWonWithoutSD - vector2.AmountWonWithoutSD,
				AllinEV				= vector1.AllinEV - vector2.AllinEV,

				AmountWonInBB			= vector1.AmountWonInBB - vector2.AmountWonInBB,
				AmountWonAtSDInBB		= vector1.AmountWonAtSDInBB - vector2.AmountWonAtSDInBB,
				AmountWonWithoutSDInBB	= vector1.AmountWonWithoutSDInBB - vector2.AmountWonWithoutSDInBB,
				AllinEVInBB				= vector1.AllinEVInBB - vector2.AllinEVInBB,
				TimePlayed				= vector1.TimePlayed - vector2.TimePlayed
			};
		}

		/// <summary>
		/// Period, TimePlayed and HandsCount must match exactly, while all eight doubles are
		/// compared with IsAlmostEqual rather than ==.
		/// </summary>
		public bool Equals(WinGraphVector other)
		{
			return Period						.Equals(other.Period)
					&& AmountWon				.IsAlmostEqual(other.AmountWon)
					&& AmountWonAtSD			.IsAlmostEqual(other.AmountWonAtSD)
					&& AmountWonWithoutSD		.IsAlmostEqual(other.AmountWonWithoutSD)
					&& AmountWonAtSDInBB		.IsAlmostEqual(other.AmountWonAtSDInBB)
					&& AmountWonWithoutSDInBB	.IsAlmostEqual(other.AmountWonWithoutSDInBB)
					&& AllinEVInBB				.IsAlmostEqual(other.AllinEVInBB)
					&& HandsCount				== other.HandsCount
					&& TimePlayed				.Equals(other.TimePlayed)
					&& AllinEV					.IsAlmostEqual(other.AllinEV)
					&& AmountWonInBB			.IsAlmostEqual(other.AmountWonInBB);
		}

		/// <summary>
		/// Chip returns the stored main-currency total and BigBlind the BB total. Any other unit
		/// converts from the configured main currency to that unit's currency and then divides by
		/// 100.
		/// </summary>
		public double AmountWonInUnits(AmountUnits units)
		{
			if (units == AmountUnits.Chip) return AmountWon;
			if (units == AmountUnits.BigBlind) return AmountWonInBB;
			return AmountWon.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch()) / 100.0;
		}

		/// <summary>
		/// Applies the same unit rules as AmountWonInUnits to the all-in EV totals.
		/// </summary>
		public double AllInEvInUnits(AmountUnits units)
		{
			if (units == AmountUnits.Chip) return AllinEV;
			if (units == AmountUnits.BigBlind) return AllinEVInBB;
			return AllinEV.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch()) / 100.0;
		}

		/// <summary>
		/// Unlike the instance methods, this has no BigBlind branch and no division by 100: every
		/// unit except Chip goes through ToCurrencyOrCatch and the currency conversion.
		/// </summary>
		public static double ToUnits(double value, AmountUnits units)
		{
			if (units == AmountUnits.Chip) return value;
			return value.ConvertCurrencies(ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch());
		}

		public double MaxAmount(WinGraphOptions options)
		{
			// Hidden series become double.MinValue so they never win the maximum; with all four
			// hidden, the result is double.MinValue.
			if (options.AmountUnits == AmountUnits.BigBlind)
				return ComparisonHelper.Max(
						options.  IsNetWonShown ? AmountWonInBB				: double.MinValue,
						options.  IsWonAtSdShown ? AmountWonAtSDInBB		: double.MinValue,
						options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB: double.MinValue,
						options.   IsAllinEvShown ? AllinEVInBB				: double.MinValue
				);
			if (options.AmountUnits == AmountUnits.Chip)
				return ComparisonHelper.Max(
						options.  IsNetWonShown ? AmountWon					: double.MinValue,
						options.  IsWonAtSdShown ? AmountWonAtSD			: double.MinValue,
						options.IsWonWithoutSdShown ? AmountWonWithoutSD	: double.MinValue,
						options.   IsAllinEvShown ? AllinEV					: double.MinValue
				);

			// For currency units the maximum is taken in main currency and converted afterwards,
			// without the division by 100 that AmountWonInUnits applies.
			return ComparisonHelper.Max(
					options.  IsNetWonShown ? AmountWon					: double.MinValue,
					options.  IsWonAtSdShown ? AmountWonAtSD			: double.MinValue,
					options.IsWonWithoutSdShown ? AmountWonWithoutSD	: double.MinValue,
					options.   IsAllinEvShown ? AllinEV					: double.MinValue
			).ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch());
		}

		public double MinAmount(WinGraphOptions options)
		{
			// Mirrors MaxAmount: hidden series become double.MaxValue, so with none shown the BB
			// and chip branches return double.MaxValue.
			if (options.AmountUnits == AmountUnits.BigBlind)
				return ComparisonHelper.Min(
						options.  IsNetWonShown ? AmountWonInBB				: double.MaxValue,
						options.  IsWonAtSdShown ? AmountWonAtSDInBB		: double.MaxValue,
						options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB: double.MaxValue,
						options.   IsAllinEvShown ? AllinEVInBB				: double.MaxValue
				);
			if (options.AmountUnits == AmountUnits.Chip)
				return ComparisonHelper.Min(
						options.  IsNetWonShown ? AmountWon					: double.MaxValue,
						options.  IsWonAtSdShown ? AmountWonAtSD			: double.MaxValue,
						options.IsWonWithoutSdShown ? AmountWonWithoutSD	: double.MaxValue,
						options.   IsAllinEvShown ? AllinEV					: double.MaxValue
				);

			return ComparisonHelper.Min(
					options.  IsNetWonShown ? AmountWon						: double.MaxValue,
					options.  IsWonAtSdShown ? AmountWonAtSD			: double.MaxValue,
					options.IsWonWithoutSdShown ? AmountWonWithoutSD	: double.MaxValue,
					options.   IsAllinEvShown ? AllinEV					: double.MaxValue
			).ConvertCurrencies(ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch());
		}
	}
}
