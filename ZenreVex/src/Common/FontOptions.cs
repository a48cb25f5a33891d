using System;
using System.Windows;
using System.Windows.Controls;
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
        /// <summary>
        /// A new instance on every call, so a caller may change it without affecting other callers.
        /// </summary>
        public static FontOptions Default => new FontOptions("#FFFFFF", 12);

        /// <summary>
        /// Attached to a TextBlock or a Control: the font (a FontOptionsViewModel) its text is shown in.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(FontOptionsViewModel), typeof(FontOptions),
            new PropertyMetadata(null, (d, e) =>
            {
                // GetModel fills only colour, size, bold and underline into a new FontOptions, so
                // UnderlineOffset stays 0 and UnderlineOpacity stays 1. A null or
                // non-FontOptionsViewModel value applies nothing and leaves the previous font on
                // the element.
                var font = (e.NewValue as FontOptionsViewModel)?.GetModel(new FontOptions());
                if (font == null)
                    return;
                // TextBlock is not a Control, so it needs its own branch. A Control gets no
                // underline.
                if (d is TextBlock textBlock)
                    textBlock.WithFontOptions(font);
                else if (d is Control control)
                {
                    control.Foreground = font.Foreground.ToBrush();
                    control.FontSize = font.FontSize;
                    // Normal is set explicitly so a font switched from bold back to plain takes
                    // effect.
                    control.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
                }
            }));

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

        /// <summary>
        /// Not IsRequired, so a saved 0 is not written and loads back as this initial 1.
        /// </summary>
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

        /// <summary>
        /// Every field is a value type or a string, so the copy shares nothing that can be changed.
        /// </summary>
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
            // Bold and underline are only added, never cleared. An inline that already has them
            // keeps them when the font turns them off, unlike the TextBlock overload.
            var brush = font.Foreground.ToBrush();
            inline.Foreground = brush;
            inline.FontSize = font.FontSize;
            if (font.IsBold)
                inline.FontWeight = FontWeights.Bold;

            if (font.IsUnderlined)
                inline.TextDecorations = Underline(brush, font);

            return inline;
        }

        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions font)
        {
            var brush = font.Foreground.ToBrush();
            textBlock.Foreground = brush;
            textBlock.FontSize = font.FontSize;
            textBlock.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Null removes any earlier underline when the font has none.
            textBlock.TextDecorations = font.IsUnderlined ? Underline(brush, font) : null;
            return textBlock;
        }

        /// <summary>
        /// Makes the inline's foreground brush translucent by the opacity and returns the inline.
        /// </summary>
        public static T WithForegroundOpacity<T>(this T inline, double opacity) where T : TextElement
        {
            // An opacity of 1 or more leaves the brush unchanged. The text form of a
            // SolidColorBrush holds only its colour, so any opacity the old brush had is replaced
            // rather than multiplied.
            if (inline.Foreground != null && opacity < 1)
                inline.Foreground = inline.Foreground.ToString().ToBrush(opacity);
            return inline;
        }

        /// <summary>
        /// A frozen brush of the colour text with the opacity.
        /// </summary>
        public static SolidColorBrush ToBrush(this string color, double opacity)
        {
            // Colour text that does not parse makes ConvertFromString throw FormatException.
            // Freezing lets the brush be shared between elements and threads.
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)) { Opacity = opacity };
            brush.Freeze();
            return brush;
        }

        private static TextDecorationCollection Underline(SolidColorBrush brush, FontOptions font)
        {
            // A separate brush, so giving the underline its own opacity leaves the text brush as
            // it is.
            var underlineBrush = brush.Clone();
            underlineBrush.Opacity = font.UnderlineOpacity;
            return new TextDecorationCollection
            {
                new TextDecoration(TextDecorationLocation.Underline, new Pen(underlineBrush, 1), font.UnderlineOffset, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel)
            };
        }
    }
}
