/*
 * Opens a non-modal, 700-high test window for a filter near the mouse and starts the first hand
 * search right after Show. When the window closes, a garbage collection with logging runs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	public class TestFilterSevice
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowTest(Filter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			var checkFilterViewModel = new TestFilterViewModel(filter);
			Window window = new TestFilterWindow
			{
				DataContext = checkFilterViewModel
			}.SetToOpenNearMouseToFitMonitor(0, 0);
			window.Height = 700;
			window.Show();
			checkFilterViewModel.FindMoreHandsCommand.Execute(null);
			window.Closed += delegate { GCHelper.CollectAndLog(); };
		}
	}
}
