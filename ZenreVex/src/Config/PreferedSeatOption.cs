/*
 * Protobuf-serialized pair of table size and preferred seat, edited through
 * PreferedSeatOptionViewModel.
 */
using Common;

namespace ZenreVex.Config
{
   [ViewModel(typeof(PreferedSeatOptionViewModel))]
   [ProtoBuf.ProtoContract]
   public class PreferedSeatOption
   {
      [ProtoBuf.ProtoMember(1)]
      public int TableSize;
      [ProtoBuf.ProtoMember(2)]
      public int PreferedSeat;
   }
}
