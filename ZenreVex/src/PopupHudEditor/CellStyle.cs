/*
 * Serialisable style of one table cell: font and background, each wrapped in Model.Templatable,
 * plus both alignments.
 */
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{

  [ProtoBuf.ProtoContract]
  public class CellStyle
  {
    /// <summary>
    /// Protobuf tags identify fields in saved data, so renumbering them breaks reading styles
    /// already stored.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public Model.Templatable<FontOptions> FontOptions;

    [ProtoBuf.ProtoMemberAttribute(2)]
    public VerticalAlignment VerticalAlignment;

    [ProtoBuf.ProtoMemberAttribute(3)]
    public HorizontalAlignment HorizontalAlignment;

    [ProtoBuf.ProtoMemberAttribute(4)]
    public Model.Templatable<Model.CellBackground> Background;
  }
}
