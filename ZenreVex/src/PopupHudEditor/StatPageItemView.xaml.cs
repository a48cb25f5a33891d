using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// A stat page item on the canvas; its thumbs move and resize the item through its view model.
	/// </summary>
	public partial class StatPageItemView : UserControl
	{
		public StatPageItemView()
		{
			InitializeComponent();
		}

		private IDragObserverViewModel ViewModel => DataContext as IDragObserverViewModel;

		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			ViewModel?.OnDragStarted(ActualWidth, ActualHeight);
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var thumb = (Thumb)sender;
			ViewModel?.OnDragDelta(e.HorizontalChange, e.VerticalChange, thumb.HorizontalAlignment, thumb.VerticalAlignment);
		}

		private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			ViewModel?.OnDragCompleted();
		}
	}
}
