/*
 * Converts note data to and from a FlowDocument. Loading parses the saved XAML, then rebuilds each
 * noted hand from its hand-history text as a HandView at its recorded offset. Saving records each
 * HandView's hand history and offset, strips those views from the passed document and serializes
 * what remains to XAML. Hands are thus stored as text rather than as embedded controls, and the
 * saved document is left without them.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>, IConverter<FlowDocument, NoteBoxData>
    {
        /// <summary>
        /// Passed as the hero name to every HandView this converter builds.
        /// </summary>
        private readonly string hero;
        public FlowDocument Convert(NoteBoxData data)
        {
            // Null input gives an empty document rather than an exception.
            if (data == null)
                return new FlowDocument();

            var doc = (FlowDocument)XamlReader.Parse(data.DocumentsXaml);

            foreach (var noteHand in data.NotedHands)
            {
                Hand hand = Hand.FromHandHistory(new StringBuilder(noteHand.Hh), null, null, null, false, false);
                // Hands whose history yields no Hand are skipped.
                if (hand != null)
                    InsertHand(doc, noteHand.OffsetIndex, hand);
            }
            return doc;
        }

        /// <summary>
        /// Tries three placements in turn: after the inline holding the offset, then at the end of
        /// that position's paragraph. When the offset falls past the content or outside any
        /// paragraph, the hand goes at the end of the first paragraph.
        /// </summary>
        private void InsertHand(FlowDocument doc, int offsetIndex, Hand hand)
        {
            TextPointer textPointer = doc.ContentStart.GetPositionAtOffset(offsetIndex);

            if (textPointer != null && textPointer.Paragraph != null && textPointer.Parent is Inline)
            {
                textPointer.Paragraph.Inlines.InsertAfter(textPointer.Parent as Inline, new InlineUIContainer(new HandView(hand, hero)));
            }
            else if(textPointer != null && textPointer.Paragraph != null)
            {
                textPointer.Paragraph.Inlines.Add(new HandView(hand, hero));
            }
            else
            {
                var container = new InlineUIContainer(new HandView(hand, hero));
                GetRootPar(doc).Inlines.Add(container);
            }
        }

        private Paragraph GetRootPar(FlowDocument doc)
        {
            Paragraph res = doc.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (res == null)
            {
                res = new Paragraph();
                doc.Blocks.Add(res);
            }
            return res;
        }

        public NoteBoxData Convert(FlowDocument doc)
        {
            List<Tuple<Paragraph, Inline>> removalList = new List<Tuple<Paragraph, Inline>>();
            NoteBoxData saveData = new NoteBoxData();

            foreach (Paragraph par in doc.Blocks.OfType<Paragraph>())
            {
                foreach (InlineUIContainer container in par.Inlines.OfType<InlineUIContainer>())
                {
                    if (container.Child is HandView)
                    {
                        // The offset is measured from the document start to the container's
                        // content start while every hand container is still in place.
                        saveData.NotedHands.Add(new NotedHand{Hh = ((HandView) container.Child).Hand.HH.ToString(), OffsetIndex = doc.ContentStart.GetOffsetToPosition(container.ContentStart)});

                        removalList.Add(new Tuple<Paragraph, Inline>(par,container));
                    }
                }
            }

            // Removal waits until enumeration ends, because changing Inlines inside the foreach
            // would break the iteration.
            foreach (var pair in removalList)
            {
                pair.Item1.Inlines.Remove(pair.Item2);
            }

            saveData.DocumentsXaml = XamlWriter.Save(doc);

            return saveData;
        }
    }
}
