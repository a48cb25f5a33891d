using System;
using System.Collections.Generic;
using System.IO;
using ZenreVex.Common;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    /// <summary>
    /// The folder under Config and the file extensions of each kind of saved entity; locked
    /// (encrypted) files have their own extension.
    /// </summary>
    public static class PathsProvider
    {
        /// <summary>
        /// Every saved type must be listed here, since the lookups below throw KeyNotFoundException
        /// for any other. The three template types share one folder and differ only by extension,
        /// so extensions must stay distinct.
        /// </summary>
        private static readonly Dictionary<Type, (string Dir, string Ext)> Paths = new Dictionary<Type, (string, string)>
        {
            { typeof(Filter), ("Filters", "flt") },
            { typeof(FilterGroup), ("FilterGroups", "fgr") },
            { typeof(StatPage), ("StatPages", "spg") },
            { typeof(HudProfile), ("HudProfiles", "hud") },
            { typeof(PopupProfile), ("PopupProfiles", "pop") },
            { typeof(PlayerTypeProfile), ("PlayerTypeProfiles", "ptp") },
            { typeof(ExpressionStat), ("ExpressionStats", "exs") },
            { typeof(Badge), ("Badges", "bdg") },
            { typeof(PlayerAlias), ("PlayerAliases", "als") },
            { typeof(RangeReport), ("RangeReports", "rrp") },
            { typeof(PlayerColorMarker), ("ColorMarkers", "cm") },
            { typeof(Template<BorderOptions>), ("Templates", "tbr") },
            { typeof(Template<FontOptions>), ("Templates", "tfn") },
            { typeof(Template<CellBackground>), ("Templates", "tbg") }
        };

        /// <summary>
        /// Starts with a directory separator, e.g. "\Config\Filters".
        /// </summary>
        public static string GetRelativeDir<T>()
        {
            return GetRelativeDir(typeof(T));
        }

        public static string GetAbsoluteDir<T>()
        {
            // Resolved against the process's current directory, so the result follows any change
            // to it.
            return Environment.CurrentDirectory + GetRelativeDir<T>();
        }

        public static string GetExtension<T>()
        {
            return GetExtension(typeof(T));
        }

        public static string GetExtensionLocked<T>()
        {
            // The locked extension puts "l" before the plain one, e.g. "flt" gives ".lflt".
            return ".l" + Paths[typeof(T)].Ext;
        }

        internal static string GetRelativeDir(Type type)
        {
            return Path.DirectorySeparatorChar + "Config" + Path.DirectorySeparatorChar + Paths[type].Dir;
        }

        internal static string GetExtension(Type type)
        {
            return "." + Paths[type].Ext;
        }
    }
}
