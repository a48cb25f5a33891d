using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using Microsoft.ApplicationInsights.DataContracts;
using PacketDotNet;
using SharpPcap;

namespace ZenreVex.Common
{
    /// <summary>
    /// Captures TCP payloads from every capture device, keeps one sequence-ordered buffer per
    /// direction, and hands released packets to a blocking queue.
    /// </summary>
    public class SharpPCapTrafficSniffer : ITrafficSniffer, IDisposable
    {
        private readonly string _filterString;
        private readonly ISharpPCapDeviceSelector _deviceSelector;
        private long _botBytesIn;
        private readonly object _captureSyncRoot = new object();
        private volatile bool _disposed;
        public Dictionary<SourceDestination, PokerMasterPacketsBuffer> _buffers;
        private readonly BlockingCollection<PacketReceivedEventArgs> _pollingQueue;

        public SharpPCapTrafficSniffer(string filterString)
        {
            _filterString = filterString;
            _buffers = new Dictionary<SourceDestination, PokerMasterPacketsBuffer>();
            _pollingQueue = new BlockingCollection<PacketReceivedEventArgs>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartCapture()
        {
            // Every listed device is opened and gets its own capture task, not just one selected
            // device.
            IEnumerator<ICaptureDevice> enumerator = CaptureDeviceList.Instance.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var device = enumerator.Current;
                    // A null device stops the loop, but devices opened before it keep capturing.
                    if (device == null) throw new InvalidOperationException("Failed to select device to capture.");
                    try
                    {
                        device.Open(DeviceModes.None);
                        // With no filter set, the device passes all traffic.
                        if(_filterString != null) device.Filter = _filterString;
                    }
                    catch (Exception e)
                    {
                        // A device that can't be opened, such as an interface that is down, is left
                        // out and the others are still opened.
                        LogSessions.TrafficSniffer.LogException($"Failed to open {device}", e);
                        continue;
                    }
                    LogSessions.TrafficSniffer.LogMessage($"Started capturing packets from {device} with filter = \"{_filterString}\"");
                    Task.Run(() => DeviceCaptureThread(device));
                }
            }
            finally
            {
                // The enumerator is disposed even when opening a device throws.
                enumerator?.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeviceCaptureThread(ICaptureDevice device)
        {
            // Runs until the sniffer is disposed; an error is logged and capture continues with the
            // next packet.
            while (!_disposed)
            {
                try
                {
                    if (device.GetNextPacket(out var packet) == GetPacketStatus.PacketRead) AddPacket(packet.GetPacket());
                }
                catch (Exception e)
                {
                    LogSessions.PokerMaster.LogExceptionUnique("in DeviceCaptureThread", e);
                }
            }
            try
            {
                device.Close();
            }
            catch (Exception e)
            {
                LogSessions.PokerMaster.LogExceptionUnique("in DeviceCaptureThread", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PacketReceivedEventArgs ReadNextPacket()
        {
            // Blocks until a buffer releases a packet; throws ObjectDisposedException once the
            // queue is disposed.
            return _pollingQueue.Take();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPacketToQueue(PacketReceivedEventArgs packet)
        {
            _pollingQueue.Add(packet);
            LogSessions.PokerMaster.WatchInt("PacketsQueueSize", _pollingQueue.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPacket(RawCapture packet)
        {
            // Serializes the capture tasks of all devices, since _buffers is a plain Dictionary
            // and _botBytesIn is updated without atomics.
            lock (_captureSyncRoot)
            {
                try
                {
                    var parsedPacket = PacketDotNet.Packet.ParsePacket(packet.LinkLayerType, packet.Data);
                    var tcpPacket = parsedPacket.Extract<TcpPacket>();
                    var ipPacket = parsedPacket.Extract<IPPacket>();
                    // Segments without payload, such as pure ACKs, never reach the buffers or the
                    // byte count.
                    if (tcpPacket.PayloadData != null && tcpPacket.PayloadData.Length != 0)
                    {
                        _botBytesIn += tcpPacket.PayloadData.Length;

                        // CreatedTimeStamp is the capture time from the driver; PushedTimeStamp is
                        // local time when parsing finished.
                        var packetReceived = new PacketReceivedEventArgs()
                        {
                            Header = tcpPacket.HeaderData, Bytes = tcpPacket.PayloadData,
                            Source = new IPEndPoint(ipPacket.SourceAddress, tcpPacket.SourcePort),
                            Destination = new IPEndPoint(ipPacket.DestinationAddress, tcpPacket.DestinationPort), CreatedTimeStamp = packet.Timeval.Date,
                            SequenceNumber = tcpPacket.SequenceNumber, PushedTimeStamp = DateTime.Now
                        };

                        TrafficLogger.PokerMaster.LogPacket(packetReceived);
                        LogSessions.GetPokerMasterSession(packetReceived).LogMessage($"PUSHED {tcpPacket.PayloadData.Length}, #{tcpPacket.SequenceNumber}, {packetReceived.Source} -> {packetReceived.Destination} to buffer created at {packet.Timeval.Date}. \n{packetReceived.Bytes.ToHexString()}");

                        GetBuffer(packetReceived).Add(packetReceived);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PokerMasterPacketsBuffer GetBuffer(PacketReceivedEventArgs packet)
        {
            // The key is directional, so each side of one connection gets its own buffer; TCP
            // sequence numbers only order bytes within one direction.
            SourceDestination key = new SourceDestination { IPSource = packet.Source.Address.ToString(), IPDestination = packet.Destination.Address.ToString(), PortSource = packet.Source.Port, PortDestination = packet.Destination.Port };
            PokerMasterPacketsBuffer buffer;
            if (_buffers.TryGetValue(key, out buffer)) return buffer;
            var session = LogSessions.GetPokerMasterSession(packet);
            // Holds packets ordered by sequence number and raises ItemReleased as they become
            // ready for decoding.
            buffer = new PokerMasterPacketsBuffer(
                new PacketComparerBySequenceNmb(),
                new CalsaLia.PokerMasterCore.PokerMasterPacketBufferExtractClient(
                    Workflow.Get<PokerMasterSessionService>(),
                    new ZenreVex.PokerMaster.PokerMasterBodyDecryptor(),
                    new ZenreVex.PokerMaster.PokerMasterLogger(session)),
                session);
            _buffers.Add(key, buffer);
            // Released packets go to the polling queue read by ReadNextPacket.
            buffer.ItemReleased += AddPacketToQueue;
            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // Failures are logged and not rethrown, so disposal never throws.
                _disposed = true;
                _pollingQueue?.Dispose();
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("Failed to dispose SharpPCapTrafficSniffer", e);
            }
        }
    }
}
