using System;
using System.Collections.Concurrent;
using JalriVo;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;

namespace CalsaLia.PokerMasterCore.Services
{
    public interface IPokerMasterBodyDecryptor
    {
        byte[] Decrypt(byte[] body, byte[] key);
    }

    public interface ILoggerPM
    {
        void LogWarning(string message);
        void LogMessage(string message);
    }

    public interface IPokerMasterConcatService
    {
        SCPacket TryParse(PacketReceivedEventArgs e);
    }

    /// <summary>
    /// One direction of a TCP connection; two are equal when all four parts are.
    /// </summary>
    public record SourceDestination(string IPSource, int PortSource, string IPDestination, int PortDestination)
    {
        public SourceDestination() : this(null, 0, null, 0)
        {
        }
    }

    /// <summary>
    /// A user's body key and when it last decrypted a body that read.
    /// </summary>
    public class PokerMasterKey
    {
        public byte[] KeyBytes;
        public DateTime VerifiedTimeStamp;

        public TimeSpan SinceVerified => DateTime.Now - VerifiedTimeStamp;
    }

    /// <summary>
    /// Holds the body keys of the PokerMaster users whose login was captured, by uuid, and decrypts
    /// their bodies.
    /// </summary>
    public class PokerMasterSessionService
    {
        readonly object _config;
        readonly IPokerMasterBodyDecryptor _bodyDecryptor;
        readonly ILoggerPM _logger;
        readonly ConcurrentDictionary<long, PokerMasterKey> _keys = new ConcurrentDictionary<long, PokerMasterKey>();

        public PokerMasterSessionService(object config, IPokerMasterBodyDecryptor bodyDecryptor, ILoggerPM logger)
        {
            _config = config;
            _bodyDecryptor = bodyDecryptor;
            _logger = logger;
        }

        public PokerMasterKey FindKey(long uuid)
        {
            return _keys.TryGetValue(uuid, out var key) ? key : null;
        }

        /// <summary>
        /// Keeps the key a captured login gives its user, replacing an older one, and returns it;
        /// null when the login doesn't read. The login counts as the key's verification.
        /// </summary>
        public byte[] StoreKey(SCPacket loginPacket)
        {
            var key = ProtoHelperPM.TryDeserialize<SCLoginRes>(loginPacket.Body)?.Key;
            if (key == null)
            {
                _logger?.LogWarning($"Login of {loginPacket.Uuid} holds no key.");
                return null;
            }

            _keys[loginPacket.Uuid] = new PokerMasterKey { KeyBytes = key, VerifiedTimeStamp = DateTime.Now };
            _logger?.LogMessage($"Key of {loginPacket.Uuid} stored.");
            return key;
        }

        /// <summary>
        /// The room state change in the packet's body, decrypted with its user's key, which then
        /// counts as verified again; null when the key is unknown or the body doesn't read with it.
        /// </summary>
        public SCGameRoomStateChange DecryptRoomStateChange(SCPacket packet)
        {
            var key = FindKey(packet.Uuid);
            var body = key == null ? null : _bodyDecryptor.Decrypt(packet.Body, key.KeyBytes);
            var message = body == null ? null : ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(body);
            if (message == null)
            {
                _logger?.LogWarning($"Room state change for {packet.Uuid} didn't decrypt.");
                return null;
            }

            key.VerifiedTimeStamp = DateTime.Now;
            return message;
        }
    }
}
