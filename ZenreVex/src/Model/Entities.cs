using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat computed from an expression over other stats.
    /// </summary>
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public string Expression;
    }

    /// <summary>
    /// A text or image mark shown for a player when its boolean expression holds.
    /// </summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public string StatisticalExpression;
        [ProtoMember(2)]
        public bool IsText;
        [ProtoMember(3)]
        public string Text;
        [ProtoMember(4)]
        public string ImageFileName;
        [ProtoMember(5)]
        public string Background;
        [ProtoMember(6)]
        public BorderOptions Border;
        [ProtoMember(7)]
        public FontOptions FontOptions;

        public string ImageFilePath => System.IO.Path.Combine(Config.Directories.Images, ImageFileName);
    }

    /// <summary>
    /// A name under which several player accounts are reported together.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider
    {
        [ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        public IEnumerable<NicknameRoom> GetPlayers() => Players;
    }

    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
    }

    /// <summary>
    /// The stats shown over a poker table.
    /// </summary>
    [ProtoContract]
    public class HudProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup = new Popup();
    }

    /// <summary>
    /// The stats shown in the statistics popup.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup = new Popup();
    }

    /// <summary>
    /// A saved, named value (a border, a background, a font) that cells can apply.
    /// </summary>
    [ProtoContract]
    public class Template<T> : MultiEntity
    {
        [ProtoMember(1)]
        public T Value;
    }

    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
    }

    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
    }

    [ProtoContract]
    public class TemplatedFont : MultiEntity
    {
    }

    /// <summary>
    /// A cell's background colour, as a brush string such as "#FF0000".
    /// </summary>
    [ProtoContract]
    public class CellBackground
    {
        [ProtoMember(1)]
        public string Background;

        public static CellBackground Default => new CellBackground { Background = "Transparent" };
    }

    /// <summary>
    /// A game type the user tracks separately (cash or tournament, limits, table size...).
    /// </summary>
    [ProtoContract]
    public class GameTypeOption
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public GameType GameType;
        [ProtoMember(3)]
        public int HudProfileId;
        [ProtoMember(4)]
        public int PopupProfileId;

        public override string ToString() => $"Game type {Id}";
    }

    /// <summary>
    /// A colour used for the values that fall in Range.
    /// </summary>
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range;
        [ProtoMember(2)]
        public string Color;
    }
}
