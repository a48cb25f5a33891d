using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database.Repository
{
	/// <summary>
	/// The colour markers set on players, by nickname and room.
	/// </summary>
	public class ColorMarkersRepository
	{
		private readonly Dictionary<NicknameRoom, Guid> _markers = new Dictionary<NicknameRoom, Guid>();

		public void LoadAll()
		{
			var markers = "SELECT room_id, nickname, marker_id FROM color_markers"
				.ExecuteQuery(dr => (Player: dr.GetString(1).ToNicknameRoom((Rooms) dr.GetInt32(0)), Id: dr.GetGuid(2)))
				.ToList();
			lock (_markers)
			{
				_markers.Clear();
				foreach (var marker in markers)
					_markers[marker.Player] = marker.Id;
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
	}
}
