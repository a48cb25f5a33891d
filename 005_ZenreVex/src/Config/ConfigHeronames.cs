using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The hero names met in the user's hands, per room.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHeronames : SingleFileObject<ConfigHeronames>
    {
        private static ConfigHeronames _instance;

        [ProtoMember(1)]
        public List<NicknameRoom> Heronames = new List<NicknameRoom>();

        /// <summary>
        /// The room's hero name when exactly one is known there, else null.
        /// </summary>
        public string GetSingleHeroname(Rooms room)
        {
            var names = Heronames.Where(x => x.Room == room).Select(x => x.Nickname).Distinct().Take(2).ToList();
            return names.Count == 1 ? names[0] : null;
        }

        public static ConfigHeronames I => _instance ?? (_instance = new ConfigHeronames().Load());
    }
}
