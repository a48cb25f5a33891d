using System.Windows;

namespace ZenreVex.Replayer
{
    public partial class ReplayerViewModel
    {
        public ReplayerHandViewModel CurrentHand;
    }

    public partial class ReplayerHandViewModel
    {
        public Size ReplayerSize;
    }
}
