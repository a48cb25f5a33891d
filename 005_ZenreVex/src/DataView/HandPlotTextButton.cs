using System.Windows;
using System.Windows.Controls;
using Common;
using Common.Helpers;
using ZenreVex.Replayer;

namespace ZenreVex.DataView {
	public class HandPlotTextButton : Button {
		private readonly HandPlotInfo hand;

		private void AddHandHistoryToClipboardExecute() {
			// The history is shown first and then copied to the clipboard.
			Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
