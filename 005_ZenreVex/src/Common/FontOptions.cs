using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Font of a text: foreground brush string, size, bold and underline.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class FontOptions
    {
        public static FontOptions Default => new FontOptions("#FFFFFF", 12);

        [ProtoMember(1)]
        public string Foreground;

        [ProtoMember(2)]
        public double FontSize;

        [ProtoMember(3)]
        public bool IsBold;

        [ProtoMember(4)]
        public bool IsUnderlined;

        [ProtoMember(5)]
        public double UnderlineOffset;

        [ProtoMember(6)]
        public double UnderlineOpacity = 1;

        public FontOptions()
        {
        }

        public FontOptions(string foreground, double fontSize)
        {
            Foreground = foreground;
            FontSize = fontSize;
        }

        public FontOptions Clone()
        {
            return (FontOptions)MemberwiseClone();
        }
    }

    public static class FontOptionsExtensions
    {
        /// <summary>
        /// Applies the font to the inline and returns it.
        /// </summary>
        public static T WithFontOptions<T>(this T inline, FontOptions font) where T : Inline
        {
            var brush = font.Foreground.ToBrush();
            inline.Foreground = brush;
            inline.FontSize = font.FontSize;
            if (font.IsBold)
                inline.FontWeight = FontWeights.Bold;

            if (font.IsUnderlined)
            {
                var underlineBrush = brush.Clone();
                underlineBrush.Opacity = font.UnderlineOpacity;
                inline.TextDecorations = new TextDecorationCollection
                {
                    new TextDecoration(TextDecorationLocation.Underline, new Pen(underlineBrush, 1), font.UnderlineOffset, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel)
                };
            }

            return inline;
        }
    }
}
