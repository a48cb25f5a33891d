using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Captures the PokerMaster client's TCP traffic, puts its packets together and decrypts the
    /// room state changes with the key of the user they are for.
    /// </summary>
    public class PokerMasterHub
    {
        public void Start()
        {
            var sessionService = Workflow.GetOrThrow<PokerMasterSessionService>();
            var decryptor = new PokerMasterBodyDecryptor();
            var concatService = new PokerMasterSingleConcatService(new PokerMasterLogger(LogSessions.PokerMaster));
            var sniffer = new SharpPCapTrafficSniffer("tcp");
            sniffer.StartCapture();
            while (true)
            {
                var packet = concatService.TryParse(sniffer.ReadNextPacket());
                if (packet == null || packet.ECmd != TEXAS_CMD.Cmd_SCGameRoomStateChange)
                    continue;
                var key = sessionService.FindKey(packet.Uuid);
                if (key == null)
                {
                    Workflow.EventAggregator.GetEvent<PokerMasterKeyNotFound>().Publish(packet.Uuid);
                    continue;
                }
                var body = decryptor.Decrypt(packet.Body, key.KeyBytes);
                if (body == null || ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(body) == null)
                    LogSessions.PokerMaster.LogWarning($"Room state change for {packet.Uuid} didn't decrypt.");
                else
                    LogSessions.PokerMaster.LogMessage($"Room state change for {packet.Uuid}, {body.Length} bytes.");
            }
        }
    }
}
