/*
 * An attached Paragraph property that, whenever it changes on a FlowDocument, replaces all of the
 * document's blocks with that single paragraph.
 */
namespace ZenreVex.Common
{
    using System.Windows;
    using System.Windows.Documents;

    public class FlowDocumentHelper
    {
        public static readonly DependencyProperty ParagraphProperty =
        DependencyProperty.RegisterAttached(
            "Paragraph",
            typeof(Paragraph),
            typeof(FlowDocumentHelper),
            new PropertyMetadata(null, ParagraphPropertyChanged));

        public static Paragraph GetParagraph(DependencyObject obj)
        {
            return (Paragraph)obj.GetValue(ParagraphProperty);
        }

        public static void SetParagraph(DependencyObject obj, Paragraph value)
        {
            obj.SetValue(ParagraphProperty, value);
        }

        private static void ParagraphPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlowDocument doc = d as FlowDocument;
            // Every existing block is removed, so the document holds only the new paragraph.
            doc.Blocks.Clear();
            // GetParagraph returns the value that was just set, the same object as e.NewValue.
            doc.Blocks.Add(GetParagraph(d));
        }
    }
}
