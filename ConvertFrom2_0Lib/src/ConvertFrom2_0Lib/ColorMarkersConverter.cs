using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using CalsaLia.Common;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib
{
    public class ColorMarkersConverter
    {
	    #region public

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void ConvertColorMarkers()
	    {
		    // The target directory must exist before the per-file callback writes JSON files into
		    // it.
		    DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<PlayerColorMarker>());
		    RefactoredObjectConverter.ConvertAll<Old.PlayerColorMarker>(
				Environment.CurrentDirectory + @"\ColorMarkers",
			    ".cm", 
			    (oldMarker)=>
			    {
				    var newMarker = ConvertPlayerColorMarker(oldMarker);
				    // Matches an existing config marker by Id, or else by the same Color and IsReg
				    // pair, so a marker recreated with a new Id still maps onto the existing
				    // entry.
				    var newConfigMarker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(
					    x => x.Id.Equals(oldMarker.ColorMarker.Id)
					         || (x.Color == oldMarker.ColorMarker.Color && x.IsReg == oldMarker.ColorMarker.IsReg));
				    // On a match the player's marker takes every field from the config entry, so
				    // the saved file points at the shared marker rather than a duplicate.
				    if (newConfigMarker != null)
				    {
					    newMarker.ColorMarker.Id = newConfigMarker.Id;
					    newMarker.ColorMarker.Color = newConfigMarker.Color;
					    newMarker.ColorMarker.IsReg = newConfigMarker.IsReg;
					    newMarker.ColorMarker.Description = newConfigMarker.Description;
				    }
				    else
				    {
					    // The config is saved after each added marker, so later old files match
					    // against it and a failure part way through keeps what was already added.
					    ConfigColorMarkers.I.ColorMarkers.Add(newMarker.ColorMarker);
					    ConfigColorMarkers.I.Save();
				    }
				    // The file name is the nickname with restricted characters replaced, then a
				    // comma and the room abbreviation. Two players who differ only in those
				    // characters write to the same file.
				    new SaveLoadObjectJson().SaveObject(PathsProvider.GetAbsoluteDir<PlayerColorMarker>()
								+ Path.DirectorySeparatorChar + FileHelper.ReplaceRestrictedCharsInFileName(newMarker.Player.Nickname) 
			                    + "," + newMarker.Player.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>(), newMarker);
				    
			    }, false, new SaveLoadObjectXML());
	    }

	    #endregion

		#region private

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerColorMarker ConvertPlayerColorMarker(Old.PlayerColorMarker oldMarker)
		{
			return new PlayerColorMarker
			{
				Player = new NicknameRoom {Nickname = oldMarker.Player.Nickname, Room = oldMarker.Player.Room},
				ColorMarker = ConvertColorMarker(oldMarker.ColorMarker)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
	    public ColorMarker ConvertColorMarker(Old.ColorMarker oldMarker)
	    {
		    return new ColorMarker
		    {
				Color = oldMarker.Color,
				Description = oldMarker.Description,
				Id = oldMarker.Id,
				IsReg = oldMarker.IsReg
		    };
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public void ConvertColorMarkersConfig()
	    {

	    }


		#endregion
	}
}
