using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView.HandList;
using ZenreVex.Database;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's list of hands, loaded from the database by id when selected; selecting one replays it.
    /// </summary>
    public class ReplayerHandListViewModel : ObservableObject, IReplayerHandListNavigationObserver, IReplayerHandListNavigationStateProvider
    {
        private readonly List<HandIdViewProps> hands;
        private readonly Dictionary<int, ReplayerHandListItem> loaded = new Dictionary<int, ReplayerHandListItem>();
        private readonly Action<ReplayerHandListItem> onHandItemChanged;

        public ReplayerHandListViewModel(List<HandIdViewProps> hands, Action<ReplayerHandListItem> onHandItemChanged)
        {
            this.hands = hands;
            this.onHandItemChanged = onHandItemChanged;
        }

        public List<int> HandIds => hands.Select(x => x.HandId).ToList();

        private int selectedIndex = -1;
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value < 0 || value >= hands.Count || value == selectedIndex)
                    return;
                var item = GetItem(hands[value]);
                if (item == null)
                    return;
                selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
                onHandItemChanged(item);
            }
        }

        private ReplayerHandListItem GetItem(HandIdViewProps props)
        {
            if (!loaded.TryGetValue(props.HandId, out var item))
            {
                var hand = new[] { props.HandId }.ToHandsFromDatabase(true, true).FirstOrDefault();
                if (hand == null)
                    return null;
                item = ReplayerHandListItemHelper.Convert(hand, hand.Heroname);
                item.FocusedPlayer = hand.FindPlayer(props.Player);
                loaded.Add(props.HandId, item);
            }
            return item;
        }

        public bool IsNextHandAvailable => selectedIndex < hands.Count - 1;
        public bool IsPreviousHandAvailable => selectedIndex > 0;

        public void OnPreviousHand() => SelectedIndex = selectedIndex - 1;
        public void OnNextHand() => SelectedIndex = selectedIndex + 1;
    }
}
