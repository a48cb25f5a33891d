using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Per-room settings: the hero's name and the seat the room's client puts the hero in.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        private static ConfigRooms _instance;

        [ProtoMember(1)]
        public List<RoomOptions> Rooms = new List<RoomOptions>();

        public string GetHeroname(Rooms room)
        {
            var heroname = Rooms.FirstOrDefault(x => x.Room == room)?.HeroName;
            return string.IsNullOrWhiteSpace(heroname) ? null : heroname;
        }

        /// <summary>
        /// The hero's seat at tables of tableSize in the room; 1 when the room has none set.
        /// </summary>
        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            var options = Rooms.FirstOrDefault(x => x.Room == room);
            return options?.SeatOptions?.Count > 0 ? options.GetPreferedSeat(tableSize) : 1;
        }

        public static ConfigRooms I => _instance ?? (_instance = new ConfigRooms().Load());
    }
}
