using System.Windows;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
	/// <summary>
	/// These auto-properties raise no change notification when reassigned.
	/// </summary>
	public class ReplayerCardViewModel : ObservableObject
	{
		public Rect Bounds { get; set; }
		public bool IsHidden { get; set; }
		public Card Card { get; set; }
	}
}
