/*
 * Registers in Workflow, in one Initialize call, the editor's shared instances: a mass clone
 * dialog service, one factory per cell entity type, and one editor service per entity type that
 * pairs a view model builder with a view builder.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Registers the popup/HUD editor's services: the mass clone dialog, and the factories and
    /// editors of the entities its cells show.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            Workflow.RegisterInstance(new Factory<Filter>());
            Workflow.RegisterInstance(new Factory<Badge>());
            Workflow.RegisterInstance(new Factory<ExpressionStat>());
            // Each editor service calls its first builder on a fresh copy of the entity and its
            // second for a new view, once per opened dialog.
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new MultiEntityEditorService<Filter>(x => new FilterViewModel(x), () => new FilterView()));
            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(new MultiEntityEditorService<ExpressionStat>(x => new ExpressionStatViewModel(x), () => new ExpressionStatView()));
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(new MultiEntityEditorService<Badge>(x => new BadgeViewModel(x), () => new BadgeView()));
        }
    }
}
