using System.Windows;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
	/// <summary>
	/// These properties raise no change notification when reassigned.
	/// </summary>
	public class ReplayerCardViewModel : ObservableObject
	{
		// The bounds are kept as numbers, so that a hand steps where WPF's types don't load.
		private double left, top, width, height;
		public Rect Bounds
		{
			get => new Rect(left, top, width, height);
			set => (left, top, width, height) = (value.Left, value.Top, value.Width, value.Height);
		}
		public bool IsHidden { get; set; }
		public Card Card { get; set; }
	}
}
