using System.Collections.Generic;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// The popup's dialog that marks the player with a colour.
    /// </summary>
    public class ColorMarkerDialogViewModel : ObservableObject
    {
        private readonly NicknameRoom _player;
        private ColorMarker _colorMarker;

        public ColorMarkerDialogViewModel(NicknameRoom player)
        {
            _player = player;
            _colorMarker = Workflow.Get<IColorMarkersProvider>()?.Get(player)?.ColorMarker;
        }

        public List<ColorMarker> ColorMarkers => ConfigColorMarkers.I.ColorMarkers;

        /// <summary>
        /// The player's marker, null for none; setting it marks the player.
        /// </summary>
        public ColorMarker ColorMarker
        {
            get => _colorMarker;
            set
            {
                _colorMarker = value;
                Workflow.GetOrThrow<IColorMarkersProvider>().Set(_player, value);
                RaisePropertyChanged(nameof(ColorMarker));
            }
        }
    }
}
