using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Registers the popup/HUD editor's services: the mass clone dialog and the factories of the
    /// entities its cells show.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            Workflow.RegisterInstance(new Factory<Filter>());
            Workflow.RegisterInstance(new Factory<Badge>());
            Workflow.RegisterInstance(new Factory<ExpressionStat>());
        }
    }
}
