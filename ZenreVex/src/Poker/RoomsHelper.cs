using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Rooms by their [Abbreviation] attributes.
    /// </summary>
    public static class RoomsHelper
    {
        public static readonly Rooms[] AllRooms = (Rooms[])System.Enum.GetValues(typeof(Rooms));
        public static int RoomsCount => AllRooms.Length;

        public static bool IsRoomAbbreviation(string abbreviation) => Abbreviations.ContainsKey(abbreviation);

        public static Rooms RoomFromAbbreviation(string abbreviation) => Abbreviations[abbreviation];

        /// <summary>
        /// The room's [Name], or its enum name when it has none.
        /// </summary>
        public static string FullName(this Rooms room) => typeof(Rooms).GetField(room.ToString())?.GetCustomAttribute<NameAttribute>()?.Name ?? room.ToString();

        /// <summary>
        /// The window class of the room's tables, from its [ClassName].
        /// </summary>
        public static string GetClassName(this Rooms room) => typeof(Rooms).GetField(room.ToString())?.GetCustomAttribute<ClassNameAttribute>()?.ClassName;

        /// <summary>
        /// The room's [Abbreviation], or its enum name when it has none.
        /// </summary>
        public static string ToAbbreviation(this Rooms room) => typeof(Rooms).GetField(room.ToString())?.GetCustomAttribute<AbbreviationAttribute>()?.Abbreviation ?? room.ToString();

        private static readonly Dictionary<string, Rooms> Abbreviations = typeof(Rooms).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(x => x.GetCustomAttribute<AbbreviationAttribute>() != null)
            .ToDictionary(x => x.GetCustomAttribute<AbbreviationAttribute>().Abbreviation, x => (Rooms)x.GetValue(null));
    }
}
