/*
 * Maps a table name to a room when the text before its first underscore is a known room
 * abbreviation. It returns null for null names, names without an underscore, and unknown prefixes.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlanetConverterHelper
    {
        public static Rooms? ReadRoomConvertedFrom(string tableName)
        {
            if(tableName == null)
                return null;
            var index = tableName.IndexOf('_');

            if (index == -1)
                return null;

            var firstPart = tableName.Substring(0, index);
            return RoomsHelper.IsRoomAbbreviation(firstPart) ? RoomsHelper.RoomFromAbbreviation(firstPart) : (Rooms?)null;
        }
    }
}
