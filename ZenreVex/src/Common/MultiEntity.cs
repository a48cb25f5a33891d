/*
 * Base class for named, numbered entities that protobuf-net stores and restores polymorphically.
 * Its ProtoInclude list lets a value read as MultiEntity come back as its concrete subtype.
 * ProtoObject in turn includes MultiEntity, so the two tag lists form one chain. Entities sort by
 * name, and PackId decides whether an entity counts as locked.
 */
using System;
using System.Runtime.CompilerServices;
using global::Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Each tag identifies a subtype in stored data, so existing numbers must not change or be
    /// reused, and they must not collide with member tags 1 to 8.
    /// </summary>
    [Serializable]
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(10, typeof (ZenreVex.Model.Filter))]
    [ProtoBuf.ProtoInclude(11, typeof (ZenreVex.Model.FilterGroup))]
    [ProtoBuf.ProtoInclude(12, typeof (ZenreVex.Model.StatPage))]
    [ProtoBuf.ProtoInclude(13, typeof (ZenreVex.Model.HudProfile))]
    [ProtoBuf.ProtoInclude(14, typeof (ZenreVex.Model.PopupProfile))]
    [ProtoBuf.ProtoInclude(15, typeof (ZenreVex.Model.PlayerTypeProfile))]
    [ProtoBuf.ProtoInclude(16, typeof (ZenreVex.Model.TemplatedBorder))]
    [ProtoBuf.ProtoInclude(17, typeof (ZenreVex.Model.TemplatedBackground))]
    [ProtoBuf.ProtoInclude(18, typeof (ZenreVex.Model.TemplatedFont))]
    [ProtoBuf.ProtoInclude(19, typeof (ZenreVex.Model.Template<BorderOptions>))]
    [ProtoBuf.ProtoInclude(20, typeof (ZenreVex.Model.Template<FontOptions>))]
    [ProtoBuf.ProtoInclude(21, typeof (ZenreVex.Model.Template<ZenreVex.Model.CellBackground>))]
    [ProtoBuf.ProtoInclude(22, typeof (ZenreVex.Model.ExpressionStat))]
    [ProtoBuf.ProtoInclude(23, typeof (ZenreVex.Model.Badge))]
    [ProtoBuf.ProtoInclude(24, typeof (ZenreVex.RangeResearch.RangeReport))]
    [ProtoBuf.ProtoInclude(25, typeof (ZenreVex.Model.PlayerAlias))]
    public class MultiEntity : ProtoObject, IComparable<MultiEntity>, IHasId
    {
    /// <summary>
    /// Serialized properties go through private backing fields; tags 1 to 8 fix each member's
    /// position in the stored format.
    /// </summary>
    [ProtoBuf.ProtoMember(1)]
    public int Id
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _id = value; }
    }

    [ProtoBuf.ProtoMember(2)]
    public string Name
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _name = value; }
    }

    [ProtoBuf.ProtoMember(3)]
    public bool IsBase
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isBase; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isBase = value; }
    }

    [ProtoBuf.ProtoMember(4)]
    public string Description
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _description; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _description = value; }
    }

    [ProtoBuf.ProtoMember(5)]
    public string PackId;

    [ProtoBuf.ProtoMember(6)]
    public string PackName;

    [ProtoBuf.ProtoMember(7)]
    public bool IsHiddenInEditor;

    [ProtoBuf.ProtoMember(8)]
    public bool ShouldBeRemovedIfNotPurchased;

    private int _id;

    private string _name;

    private bool _isBase;

    private string _description;

    private string _pathDirectory;

    /// <summary>
    /// Derived from PackId rather than stored: any pack id that is not whitespace marks the entity
    /// as locked.
    /// </summary>
    public bool IsLocked
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !string.IsNullOrWhiteSpace(this.PackId); }
    }

    /// <summary>
    /// Has no ProtoMember attribute, so protobuf-net neither writes nor reads the directory.
    /// </summary>
    public string PathDirectory
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _pathDirectory; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _pathDirectory = value; }
    }

    /// <summary>
    /// A null other sorts first. Names compare by ordinal code points, so Zeta comes before alpha
    /// and a null name comes before any text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareTo(MultiEntity other)
    {
            if (other == null)
                return 1;
            return string.Compare(this.Name, other.Name, StringComparison.Ordinal);
    }

    /// <summary>
    /// Returns Name directly, which may be null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
            return this.Name;
    }

  }
}
