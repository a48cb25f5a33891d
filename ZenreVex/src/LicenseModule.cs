/*
 * Builds the client's encrypted messaging channel at startup. It registers a fingerprint provider,
 * then builds a packet header from the fingerprint, the stored serial key, the machine name, the
 * used pack ids and the version. It wraps a socket sender aimed at the configured server in an
 * EncryptedMessageSender. The sender is registered under both its concrete type and its interface,
 * so a lookup by either type returns the same instance.
 */
using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using JetBrains.Annotations;

namespace ZenreVex
{
    [UsedImplicitly]
    public class LicenseModule
    {
        private int _timeout;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // Registered first because the logging call and the header below both resolve the
            // fingerprint through Workflow.
            Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());
            LogSessions.Main.LogString("FingerPrint", Workflow.Get<IFingerPrintProvider>().GetFingerPrint());

            MessageSenderClient sender = new MessageSenderClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.Port, _timeout);
            SessionAdvanced networkSession = LogSessions.Network;
            string fingerPrint = Workflow.Get<IFingerPrintProvider>().GetFingerPrint();
            // The first read of SerialKey may load and decrypt the key file; it is null when no
            // key has been stored.
            Guid? serialKey = SerialKeyProvider.SerialKey;
            Guid? playerUUID = (Guid?)null;
            // The header captures these values now; a key activated later is set on the sender's Header.
            ClientPacketHeader header = new ClientPacketHeader(fingerPrint, serialKey, playerUUID, Environment.MachineName, PacksProvider.UsedPacksIds, VersionProvider.Version);
            var telemetric = ZenreVex.Telemetry.Telemetric.Main;
            EncryptedMessageSender encryptedMessageSender = new EncryptedMessageSender(sender, networkSession, header, telemetric);
            // Logs only whether a key exists, as "<set>" or null, never the key itself.
            LogSessions.Main.LogString("SerialKey", SerialKeyProvider.SerialKey.HasValue ? "<set>" : null);
            LogSessions.Main.LogString("Environment.MachineName", Environment.MachineName);
            Workflow.RegisterInstance<EncryptedMessageSender>(encryptedMessageSender);
            Workflow.RegisterInstance<IEncryptedMessageSender>(encryptedMessageSender);
        }
    }
}
