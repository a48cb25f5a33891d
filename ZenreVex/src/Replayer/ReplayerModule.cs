using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Registers the replayer's services at startup.
    /// </summary>
    public class ReplayerModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IShowHandHistoryService>(new ShowHandHistoryService());
        }
    }
}
