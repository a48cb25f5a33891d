/*
 * Registers the import services as shared instances in Common.Workflow, three of them under
 * interface types. It then registers whatever a freshly started AutoImportWorker returns and
 * subscribes the configuration to auto-import.
 */
using ZenreVex.Config;

namespace ZenreVex.Import
{
    using Common = global::Common;

    public class ImportModule
    {
        public void Initialize()
        {
            Common.Workflow.RegisterInstance<ILastHandsProvider>(new LastHandsProvider());
            Common.Workflow.RegisterInstance(new PreparedFiltersRepository());
            Common.Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Common.Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
            Common.Workflow.RegisterInstance(new ImportStateProvider());

            Common.Workflow.RegisterInstance<IHandsOnTableProvider>(new HandsOnTableProvider());

            Common.Workflow.RegisterInstance(new HandsCounterDataProvider());
            // The worker starts here, during initialization, rather than on first use.
            Common.Workflow.RegisterInstance(new AutoImportWorker().Start());

            ConfigHeronames.I.SubscribeToAutoImport();

        }
    }
}
