using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using ProtoBuf;
using Xunit;

namespace CalsaLia.Tests.PokerMaster
{
	public class PacketTests
	{
		class Log : ILoggerPM
		{
			public readonly List<string> Lines = new List<string>();
			public void LogWarning(string message) => Lines.Add(message);
			public void LogMessage(string message) => Lines.Add(message);
		}

		static byte[] Packet(long uuid, int bodyLength)
		{
			var ms = new MemoryStream();
			Serializer.Serialize(ms, new SCPacket { ECmd = (TEXAS_CMD)7, Uuid = uuid, Body = Enumerable.Range(0, bodyLength).Select(i => (byte)i).ToArray() });
			var body = ms.ToArray();
			var bytes = new byte[5 + body.Length];
			bytes[0] = 0xFE;
			BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(1), bytes.Length);
			body.CopyTo(bytes, 5);
			return bytes;
		}

		/// <summary>
		/// Stamped ten seconds back so the extractor treats these fragments as settled. The next
		/// test shows that a fragment pushed just now is held back.
		/// </summary>
		static PacketReceivedEventArgs Received(byte[] bytes, uint seq) => new PacketReceivedEventArgs {
			Bytes = bytes, SequenceNumber = seq,
			Source = new IPEndPoint(IPAddress.Loopback, 9000), Destination = new IPEndPoint(IPAddress.Loopback, 50000),
			PushedTimeStamp = DateTime.Now.AddSeconds(-10), CreatedTimeStamp = DateTime.Now.AddSeconds(-10)
		};

		static PokerMasterPacketBufferExtractClient Extractor(Log log) => new PokerMasterPacketBufferExtractClient(new PokerMasterSessionService(null, null, log), null, log);

		[Fact]
		public void ExtractsOnePacketWholeFromTheBuffer()
		{
			// The leading three bytes carry no 0xFE header and are dropped. Only the frame in
			// segment 2 is extracted.
			var result = Extractor(new Log()).Extract(new List<PacketReceivedEventArgs> { Received(new byte[] { 1, 2, 3 }, 1), Received(Packet(42, 30), 2) });

			Assert.Equal(new uint[] { 2 }, result.ExtractedPackets.Select(x => x.SequenceNumber));
			Assert.Null(result.PacketSplit);
		}

		[Fact]
		public void WaitsForTheRestOfAPacketAndForFreshFragments()
		{
			var bytes = Packet(42, 60);
			var first = Received(bytes.Take(25).ToArray(), 1);
			var extractor = Extractor(new Log());

			// The header announces more bytes than the 25 present, so nothing is extracted yet.
			Assert.Null(extractor.Extract(new List<PacketReceivedEventArgs> { first }));

			var fresh = Received(bytes.Skip(25).ToArray(), 2);
			fresh.PushedTimeStamp = DateTime.Now;
			// Even once the frame is complete, a fragment pushed just now holds extraction back.
			// At two seconds old it is released.
			Assert.Null(extractor.Extract(new List<PacketReceivedEventArgs> { first, fresh }));

			fresh.PushedTimeStamp = DateTime.Now.AddSeconds(-2);
			var result = extractor.Extract(new List<PacketReceivedEventArgs> { first, fresh });
			Assert.Equal(new uint[] { 1, 2 }, result.ExtractedPackets.Select(x => x.SequenceNumber));
		}

		[Fact]
		public void SplitsTwoGluedPacketsAtTheSecondHeader()
		{
			var a = Packet(1, 40);
			var b = Packet(2, 20);
			// Segment 6 holds the rest of a with all of b glued after it.
			var buffer = new List<PacketReceivedEventArgs> { Received(a.Take(10).ToArray(), 5), Received(a.Skip(10).Concat(b).ToArray(), 6) };

			var result = Extractor(new Log()).Extract(buffer);

			Assert.Same(buffer[1], result.PacketSplit.SplittedPacket);
			var halves = result.PacketSplit.ResultedPackets;
			Assert.Equal(a.Skip(10), halves[0].Bytes);
			Assert.Equal(b, halves[1].Bytes);
			// The part after the split takes the next sequence number, 7, not a byte offset.
			Assert.Equal(7u, halves[1].SequenceNumber);
			Assert.Equal(new[] { buffer[0], halves[0] }, result.ExtractedPackets);
		}

		[Fact]
		public void GarbageAfterALengthIsNotAcceptedAsAPacket()
		{
			var bytes = Packet(3, 20);
			// The length still matches, but the 0xFF body is no valid SCPacket, so no frame is
			// accepted.
			for (int i = 5; i < bytes.Length; i++) bytes[i] = 0xFF;
			var buffer = new List<PacketReceivedEventArgs> { Received(bytes.Take(8).ToArray(), 1), Received(bytes.Skip(8).ToArray(), 2) };

			Assert.Null(Extractor(new Log()).Extract(buffer));
		}

		[Fact]
		public void ConcatenatesFragmentsPerConnection()
		{
			var log = new Log();
			var service = new PokerMasterSingleConcatService(log);
			var bytes = Packet(77, 50);

			// Fragments from the same endpoints build up until the frame's length is reached.
			Assert.Null(service.TryParse(Received(bytes.Take(20).ToArray(), 1)));
			Assert.Null(service.TryParse(Received(bytes.Skip(20).Take(20).ToArray(), 2)));
			var packet = service.TryParse(Received(bytes.Skip(40).ToArray(), 3));

			Assert.Equal(77, packet.Uuid);
			Assert.Equal(50, packet.Body.Length);
			// After a completed frame the buffer starts empty, so a whole new frame parses at
			// once.
			Assert.Equal(77, service.TryParse(Received(Packet(77, 3), 4)).Uuid);
		}

		[Fact]
		public void AFragmentWithoutItsStartIsDroppedWithAWarning()
		{
			var log = new Log();
			var service = new PokerMasterSingleConcatService(log);

			// Without its 0xFE start the fragment cannot begin a frame. It is dropped with a
			// single warning.
			Assert.Null(service.TryParse(Received(Packet(1, 30).Skip(10).ToArray(), 9)));
			Assert.Single(log.Lines);
		}
	}
}
