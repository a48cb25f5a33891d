using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The player's notes in a popup: a note box with his note on himself, which he writes in and
	/// which is saved when the popup closes, then his notes on filters, each under a separator; each
	/// note with the date it was written, in the fonts and colours of the notes settings.
	/// </summary>
	public class NotesContainerViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData _data;

		public NotesContainerViewLogical(StatisticsViewData data)
		{
			_data = data;
		}

		public override FrameworkElement GetRootView()
		{
			var config = ConfigNotes.I;
			var notes = _data.PlayerNotes?.Notes.ToList() ?? new System.Collections.Generic.List<PlayerNote>();
			var note = notes.FirstOrDefault(x => x.FilterId == 0);
			var panel = new StackPanel();
			var noteBox = new NoteBox { FontSize = config.NotesFontSize, Foreground = config.NotesForeground.ToBrush(), Background = config.Background.ToBrush(), MinWidth = 200, MinHeight = 60 };
			noteBox.SetDocument(new FlowDocument(new Paragraph(new Run(note?.Text ?? ""))));
			panel.Children.Add(noteBox);
			if (note != null)
				panel.Children.Add(Date(note, config));
			foreach (var filterNote in notes.Where(x => x.FilterId != 0 && !string.IsNullOrWhiteSpace(x.Text)))
			{
				panel.Children.Add(new Border { Height = 1, Background = config.SeparatorBrush.ToBrush(), Margin = new Thickness(0, 4, 0, 4) });
				panel.Children.Add(new TextBlock
				{
					Text = $"{filterNote.FilterId.GetEntity<Filter>()?.Name}: {filterNote.Text}",
					FontSize = config.NotesFontSize,
					Foreground = config.NotesForeground.ToBrush(),
					TextWrapping = TextWrapping.Wrap
				});
				panel.Children.Add(Date(filterNote, config));
			}
			return SetProperties(new Border { Background = config.Background.ToBrush(), Padding = new Thickness(4), Child = panel });
		}

		private static TextBlock Date(PlayerNote note, ConfigNotes config) => new TextBlock
		{
			Text = note.Date.ToString("g"),
			FontSize = config.DateFontSize,
			Foreground = config.DateForeground.ToBrush()
		};
	}
}
