using Common;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;
using ZenreVex.Hud;

namespace ZenreVex.Live
{
    public partial class LiveActionsHub
    {
        public LiveActionsHub(ILiveHandActionsConverter liveActionsConverter, ILiveActionHhConverter hhConverter, ILiveHandsSaver liveHandsSaver, ILiveActionPostProcessor postProcessor, SessionAdvanced log)
        {
            _liveActionsConverter = liveActionsConverter;
            _hhConverter = hhConverter;
            _liveHandsSaver = liveHandsSaver;
            _postProcessor = postProcessor;
            _log = log;
            // These two come from Workflow, not from the parameters, so they must be registered
            // before this hub is built.
            _liveAutoImportService = Workflow.Get<LiveAutoImportService>();
            _hudManager = Workflow.Get<HudManager>();
        }
    }
}
