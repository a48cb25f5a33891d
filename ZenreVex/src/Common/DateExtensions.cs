/*
 * Parses and formats dates and packs them into a ushort day code: the year offset from 2010 times
 * 1000, plus the day of the year. ToDateHash writes that layout and IncrementDays and ToDateTime
 * read it, so the three must change together. ToDate returns DateTime.MinValue when no format
 * parses, and GetDaysString maps that value to null.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
  public static class DateExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime ToDate(this string dateStr)
    {
      DateTime result;
      // Tries the full date and time first, then the date only; with a null provider the
      // separators come from the current culture.
      if (!DateTime.TryParseExact(dateStr, "dd/MM/yyyy HH:mm:ss", null, DateTimeStyles.None, out result))
        DateTime.TryParseExact(dateStr, "dd/MM/yyyy", null, DateTimeStyles.None, out result);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToShortDateBy1Year(this DateTime date)
    {
      // Dates at least 365 days old keep the year; newer or future dates show only day/month, so 5
      // March gives 5/3.
      if ((DateTime.Now - date).TotalDays >= 365.0)
        return date.ToShortDateString();
      return string.Format("{0}/{1}", date.Day, date.Month);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort ToDateHash(this DateTime datetime)
    {
      // 1 Feb 2015 gives 5*1000+32 = 5032; years 2010 to 2075 fit in a ushort.
      return (ushort) ((datetime.Year - 2010) * 1000 + datetime.DayOfYear);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ushort IncrementDays(this ushort date, ushort daysToincrement)
    {
      // Reads the day and the year offset in the layout that ToDateHash produces.
      int day = date % 1000;
      int yearOffset = date / 1000;
      int newDay = day + (int) daysToincrement;
      // A day past 365 rolls into the next year: 5360 plus 10 gives day 370, so the result is
      // 6005.
      if (newDay > 365)
      {
        newDay -= 365;
        ++yearOffset;
      }
      return (ushort) (yearOffset * 1000 + newDay);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime ToDateTime(this ushort date)
    {
      // Reads the ToDateHash layout back: the year offset from 2010 and the day of that year.
      return new DateTime(2010 + date / 1000, 1, 1) + new TimeSpan(date % 1000 - 1, 0, 0, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDaysString(this DateTime date)
    {
      if (date == DateTime.MinValue)
        return null;
      TimeSpan timeSpan = DateTime.Now - date;
      double totalDays = timeSpan.TotalDays;
      if (totalDays < 1.0)
        return "today";
      if (totalDays < 2.0)
        return "yesterday";
      // Under 90 days the text shows rounded days; after that it shows rounded 30-day months, so
      // 100 days gives 3 m. ago.
      if (totalDays < 90.0)
        return Math.Round(totalDays).ToString() + " d. ago";
      timeSpan = DateTime.Now - date;
      return Math.Round(timeSpan.TotalDays / 30.0).ToString() + " m. ago";
    }
  }
}
