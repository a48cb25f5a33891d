/*
 * Init registers a RangeResearchDbServiceOnlyPlayers as the IRangeResearchDbService instance in
 * Workflow.
 */
using Common;

namespace ZenreVex.RangeResearch
{

    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
        }
    }
}
