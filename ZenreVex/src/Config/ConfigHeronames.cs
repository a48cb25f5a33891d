using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Import;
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

        /// <summary>
        /// The hero of each auto-imported hand is added to the names and saved.
        /// </summary>
        public void SubscribeToAutoImport()
        {
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(hand =>
            {
                var hero = hand.HeroPlayerByConfig;
                if (hero == null)
                    return;
                var name = hero.Nickname.ToNicknameRoom(hand.Room);
                lock (Heronames)
                {
                    if (Heronames.Contains(name))
                        return;
                    Heronames.Add(name);
                }
                Save();
            });
        }

        public static ConfigHeronames I => _instance ?? (_instance = new ConfigHeronames().Load());
    }
}
