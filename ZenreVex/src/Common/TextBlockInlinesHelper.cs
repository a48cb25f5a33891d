/*
 * Lets a TextBlock show a string that holds XAML inline markup, such as Bold or Italic elements,
 * by setting an attached property. Each change wraps the string in a Span root, parses it with
 * XamlReader and puts the result in place of the TextBlock's inlines. Setting the property on
 * anything other than a TextBlock has no effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace ZenreVex.Common
{
    public class TextBlockInlinesHelper
    {
        /// <summary>
        /// AffectsMeasure makes layout measure the element again when the text changes.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.RegisterAttached(
            "FormattedText",
            typeof(string),
            typeof(TextBlockInlinesHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure, FormattedTextPropertyChanged));
        
        public static void SetFormattedText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(FormattedTextProperty, value);
        }

        public static string GetFormattedText(DependencyObject textBlock)
        {
            return (string)textBlock.GetValue(FormattedTextProperty);
        }

        private static void FormattedTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBlock tb))
            {
                return;
            }

            // A null value is treated as empty, which parses to an empty Span.
            var value = (string)e.NewValue ?? string.Empty;
            var rawText = value;
            // The wrapper supplies the default WPF namespace so bare names like Bold resolve, and
            // xml:space preserve keeps edge and repeated spaces; for example "a <Bold>b</Bold>"
            // yields a Run "a " followed by a Bold.
            value = string.Format("<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{0}</Span>", value);

            Span span;
            try
            {
                using (var xmlReader = XmlReader.Create(new System.IO.StringReader(value)))
                {
                    span = (Span)XamlReader.Load(xmlReader);
                }
            }
            catch (XmlException)
            {
                // Malformed XML, such as an unclosed tag or a bare ampersand, falls back to one
                // Run holding the unwrapped text.
                span = new Span(new Run(rawText));
            }
            catch (XamlParseException)
            {
                // Well-formed XML that is not valid XAML, such as an unknown element name, gets
                // the same plain-text fallback.
                span = new Span(new Run(rawText));
            }

            // Old inlines are cleared after parsing; text that fails to parse is shown as plain text.
            tb.Inlines.Clear();
            tb.Inlines.Add(span);
        }
    }
}
