using System;
using System.Collections.Concurrent;
using JalriVo;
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
    /// Holds the body keys of the PokerMaster users seen, by uuid.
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
    }
}
