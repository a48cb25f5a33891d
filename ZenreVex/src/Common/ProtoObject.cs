/*
 * Root of the protobuf-net type hierarchy: each ProtoInclude ties a numeric tag to a derived type,
 * so serialized data records which subtype to rebuild. MultiEntity is one such subtype and carries
 * its own include list.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using Newtonsoft.Json;
using ProtoBuf;

namespace ZenreVex.Common
{
  [Serializable]
  [ProtoContract]
  [ProtoInclude(101, typeof (TextCellContent))]
  [ProtoInclude(102, typeof (StatsTable))]
  [ProtoInclude(103, typeof (StatPageItem))]
  [ProtoInclude(105, typeof (StatCellContent))]
  [ProtoInclude(106, typeof (NotesContainer))]
  [ProtoInclude(107, typeof (MultiEntity))]
  [ProtoInclude(108, typeof (HandsContainer))]
  [ProtoInclude(109, typeof (PreflopDiagramOptions))]
  [ProtoInclude(110, typeof (Popup))]
  [ProtoInclude(111, typeof (PostflopDiagramCellContent))]
  [ProtoInclude(112, typeof (HandStrengthCardCell))]
  [ProtoInclude(113, typeof (HandStrengthCardOperator))]
  [ProtoInclude(114, typeof (HandStrengthCard))]
  [ProtoInclude(115, typeof (NotesIconCellContent))]
  [ProtoInclude(116, typeof (BadgeCellContent))]
  [ProtoInclude(117, typeof (HandsCounterCellContent))]
  [ProtoInclude(118, typeof (SystemStatCellContent))]
  public class ProtoObject
  {
    /// <summary>
    /// Public and parameterless, so serializers can create instances before filling in their
    /// members.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ProtoObject()
    {
    }
  }
}
