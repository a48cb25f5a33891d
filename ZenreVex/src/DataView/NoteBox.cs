/*
 * A rich text box for notes that can hold hand displays inline among the text. Hands arrive by
 * drag and drop or through InsertHand, which wraps each in a HandView. Once a HandView has loaded,
 * the box widens itself and its document so the embedded hands fit. Key releases recompute
 * IsEmpty, and a change of that property raises IsEmptyChanged for listeners. IsDirty is set on
 * drop, key release and mouse down, and nothing in this class clears it.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        /// <summary>
        /// The change callback forwards to RaiseIsEmptyChanged, so subscribers hear of changes made
        /// by typing, InsertHand or SetDocument alike. The default of true suits a fresh box.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register("IsEmpty", typeof(bool), typeof(NoteBox), new PropertyMetadata(true, (a, b) =>
        {
            if (b.NewValue != b.OldValue)
                (a as NoteBox).RaiseIsEmptyChanged();
        }));

        /// <summary>
        /// Read when each HandView is built in InsertHand.
        /// </summary>
        public static readonly DependencyProperty HeronameProperty = DependencyProperty.Register("Heroname", typeof(string), typeof(NoteBox), new PropertyMetadata(null));

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        public string Heroname
        {
            get { return (string)GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        /// <summary>
        /// Clearing this after a save is left to the caller.
        /// </summary>
        public bool IsDirty;
        /// <summary>
        /// Backing delegate for IsEmptyChanged, invoked by RaiseIsEmptyChanged.
        /// </summary>
        private Action<NoteBox> isEmptyChanged;
        public event Action<NoteBox> IsEmptyChanged
        {
            add { isEmptyChanged += value; }
            remove { isEmptyChanged -= value; }
        }

        /// <summary>
        /// Returns the first Paragraph among the top-level blocks. When there is none, it creates
        /// and appends one, so reading this property can change the document.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                Paragraph res = Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (res == null)
                {
                    res = new Paragraph();
                    Document.Blocks.Add(res);
                }
                return res;
            }
        }

        public NoteBox() : base()
        {
            AllowDrop = true;
            Drop += NoteBox_Drop;
            DragEnter += NoteBox_DragEnter;
            KeyDown += NoteBox_KeyDown;
            // Key release reruns the emptiness check; InsertHand sets IsEmpty on its own.
            KeyUp += NoteBox_TextChanged;
            MouseDown += NoteBox_MouseDown;
        }

        private void NoteBox_Drop(object sender, DragEventArgs e)
        {
            // Only drags that carry a Hand are used; a null result from GetDragData ends the drop.
            Hand hand = e.GetDragData<Hand>();
            if (hand == null)
                return;

            // Maps the drop point to the closest text position and steps forward to the next
            // insertion position. This can be null at the document end, and InsertHand then
            // appends to RootPar.
            TextPointer pointer = GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection.Forward);
            InsertHand(hand, pointer);
            IsDirty = true;
        }

        private void NoteBox_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            // Marking the event handled keeps the base text box from applying its own drag
            // handling.
            e.Handled = true;
        }

        private void NoteBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Uses one of three placements. With no usable pointer, it appends an empty Run, a line
        /// break and the hand to RootPar. With a pointer directly in a paragraph, it appends the
        /// same three to that paragraph. With a pointer inside an inline, it puts the hand right
        /// after that inline with no spacing Run. In the first two cases the caret goes into the
        /// empty Run before the line break, so typing lands above the hand.
        /// </summary>
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            HandView newHandView = new HandView(hand, Heroname);
            // Width adjustment waits for Loaded, when the view is part of the box.
            newHandView.Loaded += HandView_Loaded;
            newHandView.MouseEnter += NoteBox_MouseEnter;

            Run spacingRun = new Run();

            if (pointer == null || pointer.Paragraph == null)
            {
                RootPar.Inlines.Add(spacingRun);
                RootPar.Inlines.Add(new LineBreak());
                RootPar.Inlines.Add(new InlineUIContainer(newHandView));
                Focus();
                CaretPosition = spacingRun.ContentStart;
            }
            else
            {
                if (!(pointer.Parent is Inline))
                {
                    pointer.Paragraph.Inlines.Add(spacingRun);
                    pointer.Paragraph.Inlines.Add(new LineBreak());
                    // InlineCollection.Add with a UIElement wraps it in an InlineUIContainer, like
                    // the other branches.
                    pointer.Paragraph.Inlines.Add(newHandView);
                    Focus();
                    CaretPosition = spacingRun.ContentStart;
                }
                else
                {
                    pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline, new InlineUIContainer(newHandView));
                }
            }

            // Any inserted hand makes the box non-empty, whatever its text.
            IsEmpty = false;
        }

        private void NoteBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void HandView_Loaded(object sender, RoutedEventArgs e)
        {
            HandView handView = (HandView)sender;
            // Unsubscribing means the width recalculation runs once per view, not on later
            // reloads.
            handView.Loaded -= HandView_Loaded;

            AdjustMinWidthToHandViews();
        }

        /// <summary>
        /// Puts the caret at the end of the first inline of the first block, or at the paragraph
        /// start when it has no inlines. It does nothing when the first block is not a Paragraph.
        /// Focus is requested through DispatcherHelper at Input priority.
        /// </summary>
        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), System.Windows.Threading.DispatcherPriority.Input);
            Paragraph par = Document.Blocks.FirstBlock as Paragraph;
            if (par != null)
            {
                if (par.Inlines.FirstInline != null)
                    CaretPosition = par.Inlines.FirstInline.ContentEnd;
                else
                    CaretPosition = par.ContentStart;
            }
        }

        /// <summary>
        /// Like SetCaretAfterFirstBlock, but the caret goes just before the first inline.
        /// </summary>
        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), System.Windows.Threading.DispatcherPriority.Input);
            Paragraph par = Document.Blocks.FirstBlock as Paragraph;
            if (par != null)
            {
                if (par.Inlines.FirstInline != null)
                    CaretPosition = par.Inlines.FirstInline.ElementStart;
                else
                    CaretPosition = par.ContentStart;
            }
        }

        private void NoteBox_TextChanged(object sender, KeyEventArgs e)
        {
            IsEmpty = Document.IsEmpty(2);
            IsDirty = true;
        }

        private void NoteBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Grows MinWidth to the widest HandView in RootPar plus 15, then makes the page widths
        /// follow. Views in other paragraphs are not measured. Example: MinWidth 0 and views
        /// measuring 300 and 420 give MinWidth 435. A NaN PageWidth then becomes 435, while a
        /// PageWidth of 500 stays 500. MinWidth only grows here.
        /// </summary>
        public void AdjustMinWidthToHandViews()
        {
            foreach (InlineUIContainer handItem in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView))
            {
                HandView handView = (HandView)handItem.Child;
                // Measuring with unlimited space gives the view's natural width even before layout
                // has run.
                handView.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                MinWidth = Math.Max(MinWidth, handView.DesiredSize.Width + 15);
            }
            Document.MinPageWidth = MinWidth;

            if (!double.IsNaN(Document.PageWidth))
                Document.PageWidth = Math.Max(MinWidth, Document.PageWidth);
            else
                Document.PageWidth = MinWidth;

            // Keeps MaxPageWidth no lower than MinPageWidth.
            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }

        public void RaiseIsEmptyChanged()
        {
            if (isEmptyChanged != null)
                isEmptyChanged.Invoke(this);
        }

        public bool GetIsEmpty()
        {
            return Document.IsEmpty(2);
        }

        /// <summary>
        /// Replaces the document and syncs IsEmpty, which may raise IsEmptyChanged. It returns the
        /// same document for chaining.
        /// </summary>
        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;
            IsEmpty = doc.IsEmpty(2);
            return doc;
        }
    }
}
