/*
 * Puts a button labelled COPY on screen that copies the hand's history text to the clipboard
 * through ClipboardHelper when clicked.
 */
using Common;
using Common.Helpers;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class HandPlotCopyButton : Button
    {
        private readonly HandPlotInfo _hand;

        public HandPlotCopyButton(HandPlotInfo hand)
        {
            _hand = hand;
            Content = "COPY";
            // The handler reads HandHistory at click time, not at construction.
            Click += (s, e) => CopyHandHistory();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void CopyHandHistory()
        {
            ClipboardHelper.Copy(_hand.HandHistory);
        }
    }
}
