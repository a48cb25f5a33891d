using System.Collections.Generic;
using ZenreVex.DataView.HandList;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// What a replayer window opens: a list of hands from the database or a single hand, and its options.
    /// </summary>
    public class ReplayerViewProps
    {
        public List<HandIdViewProps> Hands;
        public Hand Hand;
        public string Player;
        public ReplayerViewOptions Options = new ReplayerViewOptions();
    }

    public class ReplayerViewOptions
    {
        public bool ShowHud;
        public bool IsMini;
    }
}
