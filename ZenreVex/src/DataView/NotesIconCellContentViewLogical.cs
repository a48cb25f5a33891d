using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Cell that shows the notes icon when the player has notes, or when the hand shown is one to
	/// take a note on as the notes icon settings say (he went to showdown, when only showdowns
	/// count, in a pot of at least so many big blinds); the icon's tooltip is his note.
	/// </summary>
	public class NotesIconCellContentViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData _data;

		public NotesIconCellContentViewLogical(StatisticsViewData data)
		{
			_data = data;
		}

		public static bool IsShown(StatisticsViewData data)
		{
			if (data.PlayerNotes?.HasNotes == true)
				return true;
			var player = data.PlayerInHand;
			return player != null
			       && (!ConfigNotesIcon.I.ToShowOnlyWithShowdown || player.WentToSd)
			       && player.Hand.FinalPotSize / player.Hand.BBAmount >= ConfigNotesIcon.I.MinPotSizeToShowInBB;
		}

		public override FrameworkElement GetRootView()
		{
			// A collapsed placeholder keeps the cell content non-null while the icon is hidden.
			if (!IsShown(_data))
				return new FrameworkElement { Visibility = Visibility.Collapsed };
			return SetProperties(new TextBlock
			{
				Text = "\u270E",
				FontSize = ConfigNotes.I.NotesFontSize,
				Foreground = ConfigNotes.I.NotesForeground.ToBrush(),
				ToolTip = _data.PlayerNotes?.GetNote(0)
			});
		}
	}
}
