using System;
using System.Runtime.CompilerServices;
using Common;
using ConvertFrom2_0Lib.Old;

namespace ConvertFrom2_0Lib
{
	public class MainConverter
	{
		#region public

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Convert()
		{
			// Order matters: ConvertConfig migrates colorMarkers.cg into ConfigColorMarkers before
			// ConvertColorMarkers matches and appends player markers against that list.
			new FilterGroupsConverter().ConvertFilterGroups();
			FilterConverter.ConvertFilters();
			new PopupConverter().ConvertHudProfiles();
			new PopupConverter().ConvertPopups();
			new TemplatesConverter().ConvertFonts();
			ConvertConfig();
			new ColorMarkersConverter().ConvertColorMarkers();
			NotesConverter.ConvertAllNotes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertConfig()
		{
			ConfigConverter.ConvertConfig<ConfigBetSizing, ZenreVex.Config.ConfigBetSizing>(@"\Config\betSizing.cg", new SaveLoadObjectProto());
			ConfigConverter.ConvertConfig<ConfigBoardGroups, ZenreVex.Config.ConfigBoardGroups>(@"\Config\boardGroups.cg");
			// The old postflop diagram groups map to ConfigPostflopDiagram, which has a different
			// type name.
			ConfigConverter.ConvertConfig<ConfigPostflopDiagramGroups, ZenreVex.Config.ConfigPostflopDiagram>(@"\Config\postflopGroups.cg");
			ConfigConverter.ConvertConfigColorMarkers();
		}

		#endregion
	}
}
