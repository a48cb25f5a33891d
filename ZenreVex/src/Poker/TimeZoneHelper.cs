using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Rewrites time-zone abbreviations in date strings into numeric offsets.
    /// </summary>
    public class TimeZoneHelper
    {
        /// <summary> CalsaLia parser can't recognize some time zone abbreviation such as HKT. 
        /// It lead to exception in some cases. So we can use this method.
        /// For example: "09:15:12 CT" * GMT-21:00 * RC2BO6ZH * $5.00/$10.00 (DP 2) * RING *2014/09/02 18:15:12* </summary>
        public static string ReplaceTimeZoneAbbr(string dateStr)
        {
            var res = dateStr;
            // Keys overlap ("CT" inside "CCT", "ET" inside "CET", "WET" and "EET"), so a key is only
            // replaced where it is not part of a longer run of letters.
            foreach (var kv in _replacements)
                res = Regex.Replace(res, "(?<![A-Za-z])" + Regex.Escape(kv.Key) + "(?![A-Za-z])", kv.Value);
            return res;
        }

        static TimeZoneHelper()
        {
            // Offsets are not uniformly formatted: "+0:00" and "+12" differ from the two-digit
            // hour form used elsewhere.
            _replacements = new Dictionary<string, string>()
            {   { "UTC", "+0:00"},                  /// Coordinated Universal Time
                { "HST", "-10:00"},                 /// Hawaii Standard Time
                { "AKT", "-09:00"},                 /// Alaska Time
                { "PT", "-08:00"},                  /// Pacific Time zone    
                { "MT", "-07:00"},                  /// Mountain Time zone
                { "CT", "-06:00"},                  /// Central Time zone
                { "ET", "-05:00"},                  /// Eastern Time zone
                { "AT", "-04:00"},                  /// Alantic Time zone
                { "NT", "-03:00"},                  /// Nova Scotia Time
                { "ART", "-02:00"},                 /// Amazone River Time
                { "BRT", "-01:00"},                 /// Brazil Time
                { "WET", "+0:00"},                  /// Western Europe and West Africa Time
                { "CET", "+01:00"},                 /// Central Europe and West Africa Time
                { "EET", "+02:00"},                 /// Eastern Europe and East Africa Time
                { "MSK", "+04:00"},                 /// Moscow Time
                { "IST", "+04:30"},                 /// Iran Standard Time
                { "CCT", "+08:00"},                 /// Coordinated Collins Time (a.k.a China Time)
                { "JST", "+09:00"},                 /// Japan Standard Time
                { "AWST", "+08:00"},                /// Western Standard Time Australia
                { "ACST", "+09:30"},                /// Central Standard Time Austtralia
                { "AEST", "+10:00"},                /// Eastern Standard Time Australia
                { "NZT", "+12"},                    /// New Zeland Standard Time
            };
        }

        #region Private members
        private static readonly Dictionary<string, string> _replacements;
        #endregion
    }
}
