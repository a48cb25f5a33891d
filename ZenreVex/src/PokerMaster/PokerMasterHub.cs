using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using Common;
using JalriVo;
using JalriVo.LiveActions;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Captures the PokerMaster client's TCP traffic and puts its packets together; keeps the keys
    /// of captured logins and turns the room state changes, decrypted with them, into live hands.
    /// Each user's table has its own converter for the hand being played there. Hands are saved in
    /// the PokerMaster room's live-hands directory, LiveHands beside the program when none is set.
    /// </summary>
    public class PokerMasterHub
    {
        private readonly PokerMasterSessionService _sessionService;
        private readonly PokerMasterSingleConcatService _concatService;
        private readonly PMHandLiveActionConverterFactory _converterFactory;
        private readonly Dictionary<(long Uuid, long RoomId), IHandLiveActionConveter<SCGameRoomStateChange>> _converters = new Dictionary<(long, long), IHandLiveActionConveter<SCGameRoomStateChange>>();
        private readonly PokerMasterLiveActionsHub _liveActionsHub;

        public PokerMasterHub()
        {
            _sessionService = Workflow.GetOrThrow<PokerMasterSessionService>();
            _concatService = new PokerMasterSingleConcatService(new PokerMasterLogger(LogSessions.PokerMaster));
            _converterFactory = new PMHandLiveActionConverterFactory(_sessionService);
            var savingDirectory = ConfigRooms.I.Rooms.FirstOrDefault(x => x.Room == Rooms.PokerMaster)?.LiveHandsSavingDirectory;
            _liveActionsHub = new PokerMasterLiveActionsHub(
                new LiveActionsToHandConverter(),
                new WPNLiveHhConverter(Rooms.PokerMaster.ToAbbreviation() + "_"),
                new LiveHhSaver { Directory = string.IsNullOrEmpty(savingDirectory) ? Directories.Root + "\\LiveHands" : savingDirectory },
                new PMLiveActionsPostProcessor(),
                LogSessions.PokerMaster);
        }

        public void Start()
        {
            var sniffer = new SharpPCapTrafficSniffer("tcp");
            sniffer.StartCapture();
            Run(sniffer);
        }

        /// <summary>
        /// Handles the sniffer's packets one by one for as long as it gives them; a packet that fails
        /// is logged and skipped.
        /// </summary>
        public void Run(ITrafficSniffer sniffer)
        {
            while (true)
            {
                var received = sniffer.ReadNextPacket();
                try
                {
                    var packet = _concatService.TryParse(received);
                    if (packet?.ECmd == TEXAS_CMD.Cmd_SCLoginRes)
                        HandleLogin(packet, received);
                    else if (packet?.ECmd == TEXAS_CMD.Cmd_SCGameRoomStateChange)
                        HandleRoomStateChange(packet);
                }
                catch (Exception e)
                {
                    LogSessions.PokerMaster.LogException($"Failed to handle packet {received}", e);
                }
            }
        }

        private void HandleLogin(SCPacket packet, PacketReceivedEventArgs received)
        {
            var key = _sessionService.StoreKey(packet);
            if (key == null)
                return;
            TrafficLogger.PokerMaster.LogKey(key.ToBase64String(), received.Destination.Port);
            Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Publish(packet.Uuid);
        }

        private void HandleRoomStateChange(SCPacket packet)
        {
            if (_sessionService.FindKey(packet.Uuid) == null)
            {
                Workflow.EventAggregator.GetEvent<PokerMasterKeyNotFound>().Publish(packet.Uuid);
                return;
            }
            var message = _sessionService.DecryptRoomStateChange(packet);
            if (message == null)
                return;

            // A message that isn't of the converter's hand starts a new converter.
            var table = (packet.Uuid, message.RoomId);
            var actions = _converters.TryGetValue(table, out var converter) ? converter.Convert(message) : null;
            if (actions == null)
            {
                converter = _converterFactory.Create();
                _converters[table] = converter;
                actions = converter.Convert(message);
            }
            if (actions == null)
                return;
            if (actions.IsEnded)
                _converters.Remove(table);
            // The table window is looked up by the hand's room and table name (FindTableHelper).
            _liveActionsHub.HandleLiveHandActions(actions, Hand.FromStartHandLive(actions.StartHandLive).InitTableHwnd().TableHwnd);
        }
    }
}
