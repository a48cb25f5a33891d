using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.Model
{
	[Collection("CurrentDirectory")]
	public class ProfileRepositoryTests
	{
		static Popup NewPopup()
		{
			// One font template is shared by all three cells, and each must keep template id 7
			// after the round trip.
			var font = new Templatable<FontOptions>(new FontOptions("#FF0000", 14)) { TemplateId = 7 };
			var cells = new[]
			{
				new StatsTableCell(0, 0, new TextCellContent("VPIP") { TemplatableFontOptions = font }) { DisplayOptions = new DisplayOptions { IsReg = true }, Border = new Templatable<BorderOptions>(new BorderOptions { EdgeValue = 1 }) { TemplateId = 3 } },
				new StatsTableCell(1, 0, new StatCellContent<Filter> { EntityId = 1, TemplatableFontOptions = font }),
				new StatsTableCell(2, 0, new NicknameCellContent { TemplatableFontOptions = font })
			};
			var item = new StatPageItem { Content = new StatsTable(3, 1, cells), DisplayOptions = new DisplayOptions { IsFish = true }, Border = new BorderOptions { EdgeValue = 2, Brush = "#00FF00" } };
			return new Popup { StatPages = { new StatPage { Name = "Main", StatPageItems = { item } } } };
		}

		static void AssertKept(Popup popup)
		{
			var item = popup.StatPages.Single().StatPageItems.Single();
			Assert.True(item.DisplayOptions.IsFish);
			Assert.Equal((2.0, "#00FF00"), (item.Border.EdgeValue, item.Border.Brush));
			var cells = ((StatsTable)item.Content).Cells;
			Assert.True(cells[0].DisplayOptions.IsReg);
			Assert.Equal(3, cells[0].Border.TemplateId);
			// Nickname content reads back as SystemStatCellContent, and the generic filter content
			// reads back as StatCellContent.
			Assert.Equal(new[] { 7, 7, 7 }, new[] { ((TextCellContent)cells[0].Content).TemplatableFontOptions.TemplateId, ((StatCellContent)cells[1].Content).TemplatableFontOptions.TemplateId, ((SystemStatCellContent)cells[2].Content).TemplatableFontOptions.TemplateId });
			// The resolved font still carries size 14 from the template.
			Assert.Equal(14, ((StatCellContent)cells[1].Content).FontOptions.FontSize);
		}

		[Fact]
		public void ProfilesKeepDisplayOptionsBordersAndFontTemplatesAfterASaveAndALoad()
		{
			var cwd = Environment.CurrentDirectory;
			var dir = Directory.CreateTempSubdirectory().FullName;
			try
			{
				Environment.CurrentDirectory = dir;
				Workflow.RegisterInstance(new Repository<HudProfile>().Load());
				Workflow.RegisterInstance(new Repository<PopupProfile>().Load());
				new HudProfile { Name = "HUD", Popup = NewPopup() }.SaveEntity();
				new PopupProfile { Name = "Popup", Popup = NewPopup() }.SaveEntity();

				// A new repository reads from disk, not from the registered instances.
				AssertKept(new Repository<HudProfile>().Load().FindOrThrow("HUD").Popup);
				AssertKept(new Repository<PopupProfile>().Load().FindOrThrow("Popup").Popup);
			}
			finally
			{
				Environment.CurrentDirectory = cwd;
				Directory.Delete(dir, true);
			}
		}
	}
}
