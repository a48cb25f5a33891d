/*
 * Adds an "HH" button for one hand. On click, a hand with a positive HandId opens in the replayer
 * window with the HUD on; any other hand has its raw history text shown through
 * IShowHandHistoryService.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using Common.Helpers;
using ZenreVex.DataView.HandList;
using ZenreVex.Replayer;

namespace ZenreVex.DataView {
	public class HandPlotTextButton : Button {
		private readonly HandPlotInfo hand;

		public HandPlotTextButton(HandPlotInfo hand) {
			this.hand = hand;
			Content = "HH";
			Click += (s, e) => AddHandHistoryToClipboardExecute();
		}

		private void AddHandHistoryToClipboardExecute() {
			// The history is shown first and then copied to the clipboard.
			if (hand.HandId > 0)
				ReplayerWindow.Create(new ReplayerViewProps { Hands = new List<HandIdViewProps> { new HandIdViewPropsBuilder(hand.HandId).Build() }, Options = { ShowHud = true } }).Show();
			else
				Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			// Copying runs after either branch, so it is skipped only if showing the hand throws.
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
