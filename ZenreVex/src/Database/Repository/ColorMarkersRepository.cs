using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database.Repository
{
	/// <summary>
	/// The colour markers set on players, by nickname and room: one JSON file per player under
	/// Config\ColorMarkers, named by the nickname and the room's abbreviation.
	/// </summary>
	public class ColorMarkersRepository
	{
		private readonly Dictionary<NicknameRoom, Guid> _markers = new Dictionary<NicknameRoom, Guid>();
		private readonly SaveLoadObjectJson _saveLoad = new SaveLoadObjectJson();

		/// <summary>
		/// A file that can't be read is left out.
		/// </summary>
		public void LoadAll()
		{
			var dir = PathsProvider.GetAbsoluteDir<PlayerColorMarker>();
			var markers = Directory.Exists(dir)
				? Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<PlayerColorMarker>())
					.Select(_saveLoad.TryLoadObject<PlayerColorMarker>)
					.Where(x => x?.ColorMarker != null)
					.ToList()
				: new List<PlayerColorMarker>();
			lock (_markers)
			{
				_markers.Clear();
				foreach (var marker in markers)
					_markers[marker.Player] = marker.ColorMarker.Id;
			}
		}

		/// <summary>
		/// Null for a player with no marker, or whose marker is no longer configured.
		/// </summary>
		public PlayerColorMarker Get(NicknameRoom player)
		{
			Guid id;
			lock (_markers)
				if (!_markers.TryGetValue(player, out id))
					return null;
			var marker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == id);
			return marker == null ? null : new PlayerColorMarker { Player = player, ColorMarker = marker };
		}

		/// <summary>
		/// Writes the player's file, or with a null marker removes it.
		/// </summary>
		public void Set(NicknameRoom player, ColorMarker marker)
		{
			var path = Path.Combine(PathsProvider.GetAbsoluteDir<PlayerColorMarker>(),
				FileHelper.ReplaceRestrictedCharsInFileName(player.Nickname) + "," + player.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>());
			if (marker == null)
				FileHelper.RemoveIfExists(path);
			else
				_saveLoad.SaveObject(path, new PlayerColorMarker { Player = player, ColorMarker = marker });

			lock (_markers)
			{
				if (marker == null)
					_markers.Remove(player);
				else
					_markers[player] = marker.Id;
			}
		}
	}
}
