/*
 * Holds replayer table state as a list of seat entries of this same type and a private list of
 * board cards.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerStateViewModel : ObservableObject
    {
        public List<ReplayerStateViewModel> Seats { get; set; }
        
        private List<Card> Board { get; set; }
    }
}
