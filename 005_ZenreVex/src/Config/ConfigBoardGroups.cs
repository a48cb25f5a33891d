using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The config file of board groups.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
    {
    }
}
