/*
 * Keeps one text placement per window title in a lazily created singleton, filled by Load from the
 * SingleFileObject base. The title-to-placement map is serialized as protobuf field 1, so that
 * number must stay stable for saved files to read back.
 */
using Common;
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable, ProtoContract]
    public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
    {
        private static ConfigWindowsPositions s_instance;
        public static ConfigWindowsPositions I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first read builds an instance and loads it. Later reads return the cached
                // object.
                return s_instance ?? (s_instance = new ConfigWindowsPositions().Load());
            }
        }

        [ProtoMember(1)]
        public SerializableDictionary<string, string> Placements;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetPlacement(string wndTitle)
        {
            return Placements.GetValue(wndTitle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPlacement(string wndTitle, string placement)
        {
            Placements.AddOrSet(wndTitle, placement);
        }
    }
}
