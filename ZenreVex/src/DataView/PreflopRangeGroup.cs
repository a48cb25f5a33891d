using ProtoBuf;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A named group of preflop hands, such as the hands whose action profit is shown together.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public string Name;
        [ProtoMember(2)]
        public PreflopRangeHoldem Range;

        public bool HitsHand(byte preflopHandNumber)
        {
            return Range.Range[preflopHandNumber];
        }
    }
}
