using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// On a window with Enabled set, writes the text of the note boxes changed in it into the notes
    /// of the window's Player, and saves them, when the window closes.
    /// </summary>
    public static class SaveNotesInWindowHelper
    {
        /// <summary>
        /// Unsubscribing first means setting Enabled true twice still attaches one handler, so
        /// notes are not saved twice. The target must be a Window or the cast throws.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false, (a, b) =>
            {
                ((Window)a).Closing -= OnClosing;
                if ((bool)b.NewValue)
                    ((Window)a).Closing += OnClosing;
            }));

        /// <summary>
        /// Read when the window closes, so the Player may change while the window is open.
        /// </summary>
        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(NicknameRoom)));

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static void SetPlayer(DependencyObject obj, NicknameRoom value)
        {
            obj.SetValue(PlayerProperty, value);
        }

        private static void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var window = (Window)sender;
            // Only boxes changed since their last save. All of them save to the same Player.
            foreach (NoteBox noteBox in FindNoteBoxes(window).Where(x => x.IsDirty))
            {
                // Trim drops the line break a FlowDocument's text ends with, plus any other
                // surrounding whitespace.
                Workflow.Get<PlayerNotesProvider>().SaveNote((NicknameRoom)window.GetValue(PlayerProperty),
                    new TextRange(noteBox.Document.ContentStart, noteBox.Document.ContentEnd).Text.Trim());
                // Cleared after saving so that, if the close is cancelled and retried, the same
                // text is not saved again.
                noteBox.IsDirty = false;
            }
        }

        /// <summary>
        /// Depth-first over the logical tree, each parent before its children. Items that are not
        /// DependencyObjects, such as plain strings, are skipped.
        /// </summary>
        private static IEnumerable<NoteBox> FindNoteBoxes(DependencyObject parent)
        {
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (child is NoteBox noteBox)
                    yield return noteBox;
                foreach (NoteBox inner in FindNoteBoxes(child))
                    yield return inner;
            }
        }
    }
}
