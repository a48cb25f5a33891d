namespace ZenreVex.Replayer
{
    public partial class ReplayerViewModel
    {
        public ReplayerHandViewModel CurrentHand;
    }
}
