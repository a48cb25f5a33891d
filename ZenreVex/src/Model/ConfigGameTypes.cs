using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The game types the user tracks separately.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>
    {
        private static ConfigGameTypes _instance;

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>();
        [ProtoMember(2)]
        public List<GameTypeOption> PreviousGameTypesInHud = new List<GameTypeOption>();
        [ProtoMember(3)]
        public List<GameTypeOption> PreviousGameTypesInPopup = new List<GameTypeOption>();
        [ProtoMember(4)]
        public bool RequiresProfilesDialog;

        [NonSerialized]
        private int _lastNewId;

        /// <summary>
        /// A new game type option whose id follows the highest saved one and every id handed out before.
        /// </summary>
        public GameTypeOption NewGameTypeOptionUniqueId()
        {
            _lastNewId = Math.Max(_lastNewId, GameTypes.Select(x => x.Id).DefaultIfEmpty().Max()) + 1;
            return new GameTypeOption { Id = _lastNewId, GameType = new GameType() };
        }

        /// <summary>
        /// Null when no game type has the id.
        /// </summary>
        public GameTypeOption FindGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }

        public GameTypeOption GetGameTypeOrThrow(int id)
        {
            return FindGameType(id) ?? throw new InvalidOperationException($"Game type {id} not found");
        }

        public static ConfigGameTypes I => _instance ?? (_instance = new ConfigGameTypes().Load());
    }
}
