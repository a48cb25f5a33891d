using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView.HandList
{
	/// <summary>
	/// A scrolling list of hands, each drawn by a HandView; its DataContext is the
	/// HandViewsLazyCollection it shows, and it loads more hands as it is scrolled to the end.
	/// </summary>
	public class HandListView : ScrollViewer
	{
		private const int BatchSize = 10;
		private readonly StackPanel _panel = new StackPanel();

		public HandListView()
		{
			Content = _panel;
			VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			DataContextChanged += (s, e) =>
			{
				if (e.OldValue is HandViewsLazyCollection old)
					old.CollectionChanged -= OnHandsChanged;
				if (e.NewValue is HandViewsLazyCollection hands)
				{
					hands.CollectionChanged += OnHandsChanged;
					OnHandsChanged(hands, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}
			};
			ScrollChanged += async (s, e) =>
			{
				if (DataContext is HandViewsLazyCollection hands && VerticalOffset >= ScrollableHeight - 1 && hands.HasItemsToLoad())
					await hands.LoadNextAsync(BatchSize);
			};
		}

		public static HandListView Create(List<HandIdViewProps> hands)
		{
			var collection = new HandViewsLazyCollection(hands);
			var view = new HandListView { DataContext = collection };
			_ = collection.LoadNextAsync(BatchSize);
			return view;
		}

		private void OnHandsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				int index = e.NewStartingIndex;
				foreach (HandViewProps hand in e.NewItems)
					_panel.Children.Insert(index++, new HandView(hand));
				return;
			}

			_panel.Children.Clear();
			foreach (var hand in ((IEnumerable<HandViewProps>)sender).ToList())
				_panel.Children.Add(new HandView(hand));
		}
	}

	public static class HandListViewExtensions
	{
		/// <summary>
		/// Keeps the list within two thirds of the working area's height; it scrolls beyond that.
		/// </summary>
		public static HandListView RestrictHeight(this HandListView view)
		{
			view.MaxHeight = SystemParameters.WorkArea.Height * 2 / 3;
			return view;
		}

		/// <summary>
		/// Gives the hand the list it was shown in, for the replayer to step through.
		/// </summary>
		public static HandViewProps WithReplayerHandListProvider(this HandViewProps props, HandViewsLazyCollection handList)
		{
			props.ReplayerHandList = handList;
			return props;
		}
	}
}
