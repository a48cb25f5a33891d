using System;
using System.IO;
using System.Text;
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using ZenreVex.Config;
using JalriVo;

namespace ZenreVex.Common
{

    public class TrafficLogger
    {
        public string Id;

        public string LoggingFile;

        public bool IsEnabled;

        private readonly object _lock = new object();

        public static TrafficLogger PokerMaster;

        public void LogPacket(PacketReceivedEventArgs e)
        {
            lock (_lock)
            {
                // The flag is read inside the lock, so a packet is either fully written or
                // skipped.
                if (!IsEnabled)
                    return;

                try
                {
                    // Every port maps to the same file.
                    var file = GetLoggingFile(e.Destination.Port);
                    var text = new StringBuilder();
                    // Each entry is a blank line, a header with sequence, time and destination,
                    // and then the Base64 payload.
                    text.AppendLine();
                    text.AppendLine($"#{e.SequenceNumber} from {e.PushedTimeStamp} to {e.Destination.Address}:{e.Destination.Port}");
                    text.AppendLine(e.Bytes.ToBase64String());
                    File.AppendAllText(file, text.ToString());
                }
                catch (Exception ex)
                {
                    LogSessions.PokerMaster.LogWarning($"Failed to log packet #{e.SequenceNumber}\n{ex}");
                }
            }
        }

        private string GetLoggingFile(int destinationPort)
        {
            return LoggingFile;
        }

        public void LogKey(string key, int destPort)
        {
            // Unlike LogPacket, this checks the flag before taking the lock.
            if (!IsEnabled)
                return;

            lock (_lock)
            {
                try
                {
                    var file = GetLoggingFile(destPort);
                    var text = new StringBuilder();
                    text.AppendLine();
                    text.AppendLine($"Key:{key}");
                    File.AppendAllText(file, text.ToString());
                }
                catch (Exception ex)
                {
                    LogSessions.PokerMaster.LogWarning($"Failed to log key for port {destPort}\n\n{ex}");
                }
            }
        }

        static TrafficLogger()
        {
            PokerMaster = new TrafficLogger { LoggingFile = LogSessions.LogsDirectory + "\\PokerMasterTraffic.log" };
            PokerMaster.OnConfigChanged(ConfigLogging.I);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigLogging>>().Subscribe(PokerMaster.OnConfigChanged);
        }

        private void OnConfigChanged(ConfigLogging config)
        {
            IsEnabled = config.IsPokerMasterLoggingEnabled;
        }
    }
}
