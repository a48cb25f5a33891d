namespace ZenreVex.Replayer
{
    public class ReplayerHandStateChangedEventArgs
    {
        public ReplayerHandState NewState;
    }
}
