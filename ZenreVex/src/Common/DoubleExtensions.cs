/*
 * Rounds doubles and formats them as display text with the invariant culture, adding special forms
 * for infinity and whole millions.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
  public static class DoubleExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double RoundAmountInBb(this double value)
    {
      // Passes 1 digit to Rounded for values up to 10 and 0 digits for larger values.
      if (value <= 10.0)
        return value.Rounded(new int?(1));
      return value.Rounded(new int?(0));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double RoundDeviation(this double value)
    {
      return Math.Round(value, 8);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToStringOrInfinityChar(this double value, int? round = 2)
    {
      // Infinities get symbols, while NaN falls through to its ordinary text. A null round prints
      // every digit; the default rounds to 2 places.
      if (double.IsPositiveInfinity(value))
        return "∞";
      if (double.IsNegativeInfinity(value))
        return "-∞";
      if (!round.HasValue)
        return value.ToString(CultureInfo.InvariantCulture);
      return Math.Round(value, round.Value).ToString(CultureInfo.InvariantCulture);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToStringWithComma(this double value)
    {
      // Whole millions shorten to an M suffix: 3,000,000 gives 3.00, which is trimmed to 3M.
      if (value >= 1000000.0 && (int) value % 1000000 == 0)
      {
        int num = (int) value / 1000000;
        string millions = num.ToString("N2", CultureInfo.InvariantCulture);
        if (millions.EndsWith(".00") || millions.EndsWith(",00"))
          millions = millions.Substring(0, millions.Length - 3);
        return millions + "M";
      }
      // Other values use grouped two-decimal text with a trailing .00 dropped: 2,500,000 gives
      // 2,500,000 and 1234.5 gives 1,234.50.
      string text = global::Common.StringExtensions.RemoveSpaces(value.ToString("N2", CultureInfo.InvariantCulture));
      if (text.EndsWith(".00") || text.EndsWith(",00"))
        return text.Substring(0, text.Length - 3);
      return text;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToInvariantString(this double value)
    {
      return value.ToString(CultureInfo.InvariantCulture);
    }
  }
}
