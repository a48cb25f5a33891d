/*
 * Builds converters that turn SCGameRoomStateChange packets into live hand actions. Each Create
 * call returns a new PMHandLiveActionConverter, and every converter shares the one session service
 * given to the factory.
 */
using CalsaLia.PokerMasterCore.Services;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo.LiveActions;

namespace CalsaLia.PokerMasterCore
{
    public class PMHandLiveActionConverterFactory : IHandLiveActionConverterFactory<SCGameRoomStateChange>
    {
        readonly PokerMasterSessionService _sessionService;

        public PMHandLiveActionConverterFactory(PokerMasterSessionService sessionService)
        {
            _sessionService = sessionService;
        }

        public IHandLiveActionConveter<SCGameRoomStateChange> Create()
        {
            return new PMHandLiveActionConverter(_sessionService);
        }
    }
}
