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

        /// <summary>
        /// A new game type option whose id follows the highest saved one.
        /// </summary>
        public GameTypeOption NewGameTypeOptionUniqueId()
        {
            return new GameTypeOption { Id = GameTypes.Select(x => x.Id).DefaultIfEmpty().Max() + 1, GameType = new GameType() };
        }

        public static ConfigGameTypes I => _instance ?? (_instance = new ConfigGameTypes().Load());
    }
}
