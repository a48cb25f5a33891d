using System.Windows;

namespace ZenreVex.Replayer
{
    public class ReplayerHandViewModel
    {
        public Size ReplayerSize;
    }
}
