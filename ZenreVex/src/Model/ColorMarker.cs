using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour players are marked with, its description, and whether it marks regulars.
    /// </summary>
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id;
        [ProtoMember(2)]
        public string Color;
        [ProtoMember(3)]
        public string Description;
        [ProtoMember(4)]
        public bool IsReg;

        public override string ToString() => Description ?? Color;
    }
}
