using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ConvertFrom2_0Lib
{
	public class NotesConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ConvertAllNotes()
		{
			var oldNotesDir = Environment.CurrentDirectory + "\\Notes";
			if (Directory.Exists(oldNotesDir))
			{
				// Scans subdirectories too, so notes in nested folders are migrated.
				string[] files = Directory.GetFiles(oldNotesDir, "*.h2nnote",
					SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; i++)
				{
					var oldFile = files[i];
					var allNotes = new SaveLoadObjectXML().TryLoadObject<PlayerNotes>(oldFile);
					// A file that fails to load is deleted anyway, so unreadable notes are dropped
					// and not retried on the next run.
					if(allNotes == null)
						File.Delete(oldFile);
					else
					{
						// The old file is deleted only after SaveNotes returns. An exception there
						// stops the loop and leaves the remaining files in place.
						new PlayerNotesSaveLoad().SaveNotes(allNotes);
						File.Delete(oldFile);
					}
				}
			}
			
		}
	}
}
