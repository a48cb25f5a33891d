using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One step of a replayed hand: the hand after LastActionInHand (none in the first state) on Street; a street's first state
    /// has its board dealt and none of its actions made; the final state shows the results.
    /// </summary>
    public class ReplayerHandState
    {
        public int ActionsCount;
        public ActionInHand LastActionInHand;
        public Streets Street;
        public bool IsFirstState;
        public bool IsFinalState;
    }
}
