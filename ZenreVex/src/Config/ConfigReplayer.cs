using System;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings: which cards it shows, its look per room, and whether its HUD shares the
    /// positions of real tables' HUDs.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        private static ConfigReplayer _instance;

        [ProtoMember(1)]
        public bool ShowHerosCards = true;
        [ProtoMember(2)]
        public bool ShowOpponentsCards;
        [ProtoMember(3)]
        public bool SynscronizeHUDWithRealGame;
        [ProtoMember(4)]
        public SerializableDictionary<Rooms, string> ReplayersForRooms = new SerializableDictionary<Rooms, string>();

        public static ConfigReplayer I => _instance ?? (_instance = new ConfigReplayer().Load());
    }
}
