/*
 * Lists the marked hands from the provider and keeps the list current through the HandMarked and
 * HandUnmarked events. Hands removed by unmarking are kept in order, so that undo can mark the
 * most recent one again.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsWindowViewModel : ObservableObject
    {
        private readonly IMarkedHandsProvider _markedHandsProvider;
        /// <summary>
        /// Unmarked hands in the order they arrived; the last entry is the one undo acts on.
        /// </summary>
        private readonly List<Hand> _unmarkedHands;
        private HandViewCollection _markedHands;

        public MarkedHandsWindowViewModel()
        {
            _markedHandsProvider = Workflow.GetOrThrow<IMarkedHandsProvider>();
            _unmarkedHands = new List<Hand>();
            MarkedHands = new HandViewCollection(_markedHandsProvider.GetMarkedHands().Select(x => HandViewProps.Create(x).Player(x.HeroPlayerByConfig?.Nickname).IsMarkedHandsList.Build()));
            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe(OnHandMarked);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe(OnHandUnmarked);
        }

        public HandViewCollection MarkedHands
        {
            get => _markedHands;
            set
            {
                _markedHands = value;
                RaisePropertyChanged("MarkedHands");
            }
        }

        /// <summary>
        /// A new command is built on each read. It can run only while at least one unmarked hand is
        /// held.
        /// </summary>
        public System.Windows.Input.ICommand UndoCommand => new RelayCommand(delegate
        {
            _markedHandsProvider.Mark(_unmarkedHands.Last());
        }, () => _unmarkedHands.Count > 0);

        private void OnHandUnmarked(Hand hand)
        {
            _unmarkedHands.Add(hand);
            // A hand is identified by game number and room together, not by object reference.
            MarkedHands.RemoveAll((HandViewProps x) => x.Hand.GameNumber == hand.GameNumber && x.Hand.Room == hand.Room);
        }

        private void OnHandMarked(Hand hand)
        {
            // Re-marking a hand drops every copy of it from the undo list, so undo will not target
            // it again.
            _unmarkedHands.RemoveAll((Hand x) => x.GameNumber == hand.GameNumber && x.Room == hand.Room);
            // Inserting at index 0 puts the newest marked hand at the top of the list.
            MarkedHands.Insert(0, HandViewProps.Create(hand).Player(hand.HeroPlayerByConfig?.Nickname).IsMarkedHandsList.Build());
        }
    }
}
