/*
 * Pulls one complete PokerMaster packet out of a buffer of captured network chunks and provides
 * small byte-array helpers. Extract finds the first chunk that starts a packet and reads its
 * declared length. It then appends the following chunks until the byte count equals that length.
 * It gives up with null if any chunk is still too recent or the length is overshot in a way it
 * cannot split. When the last chunk also carries the start of the next packet, it splits that
 * chunk in two and reports both halves. CanParse checks an assembled packet, decrypting room state
 * changes with the session key.
 */
using System;
using System.Collections.Generic;
using JalriVo;
using CalsaLia.PokerMasterCore.Services;
using CalsaLia.PokerMasterCore.Packets;
using System.Linq;
using JalriVo.Common;
using CalsaLia.PokerMasterCore.Helpers;
using JalriVo.Traffic;

namespace CalsaLia.PokerMasterCore
{
    public static class BytesExtensions
    {
        /// <summary>
        /// Gives hex pairs separated by spaces, such as "0A 1B".
        /// </summary>
        public static string ToHex(this byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", " ");
        }

        public static string ToHex(this List<byte> bytes)
        {
            return BitConverter.ToString(bytes.ToArray()).Replace("-", " ");
        }

        /// <summary>
        /// Copies count elements starting at startingIndex; a range past the array's end throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static T[] GetRange<T>(this T[] array, int startingIndex, int count)
        {
            var newArray = new T[count];
            for (int i = 0; i < count; i++)
            {
                newArray[i] = array[startingIndex + i];
            }

            return newArray;
        }
    }

    public class PokerMasterPacketBufferExtractClient
    {
        readonly PokerMasterSessionService _sessionService;
        readonly IPokerMasterBodyDecryptor _bodyDecryptor;
        readonly ILoggerPM _logger;

        public PokerMasterPacketBufferExtractClient(PokerMasterSessionService sessionService, IPokerMasterBodyDecryptor bodyDecryptor, ILoggerPM logger)
        {
            _sessionService = sessionService;
            _bodyDecryptor = bodyDecryptor;
            _logger = logger;
        }

        /// <summary>
        /// Static, so it is shared by every instance. Chunks pushed more recently than this make
        /// Extract return null, which leaves time for later chunks to arrive.
        /// </summary>
        public static int ExtractPacketDelayMs = 1000;

        public PacketBufferExtractResult Extract(List<PacketReceivedEventArgs> buffer)
        {
            // Chunks before the first packet start are ignored.
            var startingPacketIndex = buffer.IndexOf(x => PokerMasterPacketConcatService.IsStartingPacket(x.Bytes));
            if (startingPacketIndex < 0)
            {
                return null;
            }
            var startingPacket = buffer.ElementAt(startingPacketIndex);
            var totalLength = PokerMasterPacketConcatService.ReadPacketLength(startingPacket.Bytes);
            var extractedBytes = new List<byte>();
            var extractedPackets = new List<PacketReceivedEventArgs>();

            for (int i = startingPacketIndex; i < buffer.Count; i++)
            {
                var packet = buffer.ElementAt(i);

                extractedBytes.AddRange(packet.Bytes);
                extractedPackets.Add(packet);

                var timeSpan = DateTime.Now - packet.PushedTimeStamp;
                // This check runs before the length check, so one recent chunk stops extraction
                // even when the packet would already be complete.
                if (timeSpan.TotalMilliseconds < ExtractPacketDelayMs)
                    return null;

                if (extractedBytes.Count == totalLength)
                {
                    // A packet that fits in a single chunk is returned without being parsed.
                    if (extractedPackets.Count > 1 //One packet is still fine even if it's gibberish, and should be thrown out right away to not confuse logic
                        && !CanParse(extractedBytes))
                    {
                        return null;
                    }

                    return new PacketBufferExtractResult { ExtractedPackets = extractedPackets };
                }
                else if (extractedBytes.Count > totalLength)
                {
                    //Try split the packet
                    //Now poker master tends to concat 2 packages in one SCGameRoomChange packet
                    var position = PokerMasterPacketConcatService.FindStartingPosition(packet.Bytes, 1);

                    // A split is made only when the overflow equals the bytes from the found start
                    // to the chunk's end. Example: declared length 100, 130 bytes collected, last
                    // chunk 50 bytes with a start at 20: the overflow is 30, which equals 50-20,
                    // so the first 20 bytes complete the packet and the other 30 become tmp2.
                    if (position != null && position != 0
                        && extractedBytes.Count - totalLength == (packet.Bytes.Length - position))
                    {
                        var tmp = packet.Clone();
                        tmp.Bytes = packet.Bytes.GetRange(0, position.Value);
                        var tmp2 = packet.Clone();
                        tmp2.Bytes = packet.Bytes.GetRange(position.Value, packet.Bytes.Length - position.Value);
                        // tmp2 gets the following sequence number, so it orders after tmp.
                        tmp2.SequenceNumber++;
                        // Swaps the whole last chunk for just its leading part, leaving exactly
                        // the declared length to parse.
                        extractedBytes.RemoveRange(extractedBytes.Count - packet.Bytes.Length, packet.Bytes.Length);
                        extractedBytes.AddRange(tmp.Bytes);

                        if (CanParse(extractedBytes))
                        {
                            extractedPackets.Remove(packet);
                            extractedPackets.Add(tmp);
                            //tmp currently has all bytes from totalLength
                            return new PacketBufferExtractResult
                            {
                                ExtractedPackets = extractedPackets,
                                PacketSplit = new PacketSplitResult
                                {
                                    SplittedPacket = packet,
                                    ResultedPackets = new List<PacketReceivedEventArgs> { tmp, tmp2 }
                                }
                            };
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        public bool CanParse(List<byte> bytes)
        {
            try
            {
                var packet = PokerMasterPacketConcatService.TryParseSCPacket(bytes.ToArray());
                if (packet == null)
                {
                    return false;
                }

                if (packet.ECmd == TEXAS_CMD.Cmd_SCGameRoomStateChange)
                {//Extra key verification for room state change to be sure the packet is fully decrypted and we are not looking at gibberish
                    var key = _sessionService.FindKey(packet.Uuid);
                    // With no key, or a key last verified more than 300000 ms ago, the packet is
                    // accepted without decrypting.
                    if (key == null
                        || key.SinceVerified.TotalMilliseconds > 300000)
                    {
                        return true;
                    }

                    var decryptedBody = _bodyDecryptor.Decrypt(packet.Body, key.KeyBytes);
                    if (decryptedBody == null)
                    {
                        return false;
                    }

                    return ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(decryptedBody) != null;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception during parsing or decryption is logged and counts as unparseable.
                _logger?.LogMessage("Exception trying to parse packet \n" + ex.ToString());
                return false;
            }
        }

    }

}
