/*
 * Counts cases and opportunities for one action, with the action type and a hero flag both read
 * from the byte Mask.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using ZenreVex.Poker;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class NextActionStatData
    {
        [ProtoMember(1)] public byte Mask;
        [ProtoMember(2)] public int Cases;
        [ProtoMember(3)] public int Opps;

        public ActionTypes ActionType => (ActionTypes)Common.BitHelper.GetBits(Mask, 3, 0);
        /// <summary>
        /// True only for Mask values above 8, for example 9 gives true and 8 gives false.
        /// </summary>
        public bool IsHerosNextAction => Mask > 8;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(bool hitCase, bool hitOpp)
        {
            // Each counter rises by one only when its own flag is set.
            Cases += hitCase ? 1 : 0;
            Opps += hitOpp ? 1 : 0;
        }
    }

}
