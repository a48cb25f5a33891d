using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo.LiveActions;

namespace CalsaLia.PokerMasterCore
{
    public class PMHandLiveActionConverter : IHandLiveActionConveter<SCGameRoomStateChange>
    {
        readonly PokerMasterSessionService _sessionService;

        public PMHandLiveActionConverter(PokerMasterSessionService sessionService)
        {
            _sessionService = sessionService;
        }
    }
}
