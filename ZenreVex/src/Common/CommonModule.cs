using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Start-up of ZenreVex.Common: registers its services.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityDialogService>(new MultiEntityDialogService());
        }
    }
}
