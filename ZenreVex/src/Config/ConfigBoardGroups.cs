using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The config file of board groups.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
        private static ConfigBoardGroups _instance;

        [ProtoMember(1)]
        public List<BoardGroup> BoardGroups = new List<BoardGroup>();

        public static ConfigBoardGroups I => _instance ?? (_instance = new ConfigBoardGroups().Load());
    }

    /// <summary>
    /// A named group of flop textures; a filter names the groups it counts in BoardGroupsIds.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BoardGroup
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public FlopBoard FlopMask;
    }
}
