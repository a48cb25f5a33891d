/*
 * Decides whether a FlowDocument holds any visible content.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace ZenreVex.Common
{
  public static class FlowDocumentExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsEmpty(this FlowDocument doc, int maxSymbolsToBeEmpty = 2)
    {
      // Only top-level paragraphs and their direct inlines are checked; an embedded UI element or
      // any run with non-whitespace text makes the document non-empty.
      foreach (Paragraph paragraph in doc.Blocks.OfType<Paragraph>())
      {
        if (paragraph.Inlines.OfType<InlineUIContainer>().Any<InlineUIContainer>())
          return false;
        if (paragraph.Inlines.OfType<Run>().Any(x => !string.IsNullOrWhiteSpace(x.Text)))
          return false;
      }
      return true;
    }
  }
}
