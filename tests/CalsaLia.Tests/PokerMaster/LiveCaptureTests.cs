using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using CalsaLia.Tests.Database;
using ClientServerCommon;
using Common;
using JalriVo;
using Npgsql;
using PacketDotNet;
using ProtoBuf;
using SharpPcap;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PokerMaster;

namespace CalsaLia.Tests.PokerMaster
{
	/// <summary>
	/// PokerMaster packets in the project's framing, captured by the sniffer and handled by the hub
	/// as LiveModule starts it.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class LiveCaptureTests : IClassFixture<TestDatabase>
	{
		/// <summary>
		/// Hero logs in first. LastLogin's login is appended after all payloads, and handling it
		/// signals that everything before it was handled.
		/// </summary>
		const long Hero = 501, LastLogin = 502;
		/// <summary>
		/// A 16-byte key (AES-128). It is used for the ECB game messages and as both key and IV for
		/// the licence data.
		/// </summary>
		static readonly byte[] Key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
		static readonly long Start = new DateTimeOffset(2020, 3, 7, 10, 11, 12, TimeSpan.Zero).ToUnixTimeSeconds();
		/// <summary>
		/// This is local time because the saved-history path is built from the local date.
		/// </summary>
		static readonly DateTime Played = DateTimeOffset.FromUnixTimeSeconds(Start).LocalDateTime;

		public LiveCaptureTests(TestDatabase db)
		{
			ConnectionProvider.IConnectionProvider = db;
			Workflow.RegisterInstance(new PlayersBaseStatsRepository());
			Workflow.RegisterInstance<IRegHelper>(new RegHelper());
			Workflow.RegisterInstance(new PsdCache());
			Workflow.RegisterInstance(new TournamentInfoRepository());
			Workflow.RegisterInstance(new ImportStateProvider());
			Workflow.RegisterInstance(new LiveAutoImportService());
			Workflow.RegisterInstance(new PokerMasterSessionService(ConfigPokerMaster.I, new PokerMasterBodyDecryptor(), new PokerMasterLogger(LogSessions.PokerMaster)));
		}

		static byte[] Serialize(object message)
		{
			var stream = new MemoryStream();
			Serializer.NonGeneric.Serialize(stream, message);
			return stream.ToArray();
		}

		/// <summary>
		/// Frame layout: a 0xFE marker, a big-endian Int32 length that counts the whole frame
		/// including the 5-byte header, then the protobuf SCPacket. For example, a 100-byte packet
		/// gives length 105.
		/// </summary>
		static byte[] Framed(TEXAS_CMD cmd, long uuid, byte[] body)
		{
			var packet = Serialize(new SCPacket { ECmd = cmd, Uuid = uuid, Body = body });
			var bytes = new byte[5 + packet.Length];
			bytes[0] = 0xFE;
			BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(1), bytes.Length);
			packet.CopyTo(bytes, 5);
			return bytes;
		}

		static byte[] Login(long uuid) => Framed(TEXAS_CMD.Cmd_SCLoginRes, uuid, Serialize(new SCLoginRes { Key = Key }));

		static byte[] Encrypted(SCGameRoomStateChange change)
		{
			using var aes = Aes.Create();
			aes.Key = Key;
			// Game messages are encrypted with the key from the login response, in ECB mode with
			// PKCS7 padding.
			return aes.EncryptEcb(Serialize(change), PaddingMode.PKCS7);
		}

		static byte[] State(SCGameRoomStateChange change) => Framed(TEXAS_CMD.Cmd_SCGameRoomStateChange, Hero, Encrypted(change));

		static GameRoomSeat Seat(int seat, string nickname, long uuid = 0, string cards = null, double won = 0) =>
			new GameRoomSeat { Seat = seat, Nickname = nickname, Uuid = uuid, Stack = 100, Cards = cards, Won = won };

		static SCGameRoomStateChange Change(long game, GameRoomState state) => new SCGameRoomStateChange { RoomId = 7, RoomName = "Club 7", GameNumber = game, State = state, Time = Start };

		static SCGameRoomStateChange Act(long game, int seat, ActionType action, double total = 0)
		{
			var change = Change(game, GameRoomState.PlayerActed);
			(change.ActionSeat, change.Action, change.ActionAmount) = (seat, action, total);
			return change;
		}

		static SCGameRoomStateChange Deal(long game, string board)
		{
			var change = Change(game, GameRoomState.BoardDealt);
			change.Board = board;
			return change;
		}

		static SCGameRoomStateChange Started(long game, int dealer)
		{
			var change = Change(game, GameRoomState.HandStarted);
			(change.SeatsCount, change.SmallBlind, change.BigBlind, change.DealerSeat) = (6, 1, 2, dealer);
			(change.SmallBlindSeat, change.BigBlindSeat) = (dealer % 3 + 1, (dealer + 1) % 3 + 1);
			change.Seats = new List<GameRoomSeat> { Seat(1, "Ann", Hero, "QsQd"), Seat(2, "Ben"), Seat(3, "Cid") };
			return change;
		}

		static SCGameRoomStateChange Ended(long game, double pot, params GameRoomSeat[] seats)
		{
			var change = Change(game, GameRoomState.HandEnded);
			(change.Pot, change.Seats) = (pot, seats.ToList());
			return change;
		}

		/// <summary>
		/// Ann three-bets, bets flop and river and wins the showdown with queens.
		/// </summary>
		static List<SCGameRoomStateChange> Showdown(long game) => new List<SCGameRoomStateChange> {
			Started(game, 3), Act(game, 3, ActionType.Raise, 6), Act(game, 1, ActionType.Raise, 18), Act(game, 2, ActionType.Fold), Act(game, 3, ActionType.Call, 18),
			Deal(game, "Jh8c3s"), Act(game, 1, ActionType.Raise, 20), Act(game, 3, ActionType.Call, 20),
			Deal(game, "Jh8c3s2d"), Act(game, 1, ActionType.Check), Act(game, 3, ActionType.Check),
			Deal(game, "Jh8c3s2d9h"), Act(game, 1, ActionType.Raise, 40), Act(game, 3, ActionType.Call, 40),
			Ended(game, 158, Seat(1, "Ann", cards: "QsQd", won: 158), Seat(2, "Ben"), Seat(3, "Cid", cards: "AhJc"))
		};

		/// <summary>
		/// Ann raises on the button, bets the flop and takes the pot uncalled.
		/// </summary>
		static List<SCGameRoomStateChange> Uncalled(long game) => new List<SCGameRoomStateChange> {
			Started(game, 1), Act(game, 1, ActionType.Raise, 6), Act(game, 2, ActionType.Fold), Act(game, 3, ActionType.Call, 6),
			Deal(game, "2c3d4h"), Act(game, 3, ActionType.Check), Act(game, 1, ActionType.Raise, 8), Act(game, 3, ActionType.Fold),
			Ended(game, 13, Seat(1, "Ann", won: 21), Seat(2, "Ben"), Seat(3, "Cid"))
		};

		/// <summary>
		/// The payloads as the capture device gives them, one TCP segment each from the game server,
		/// handled by a hub until the last login in them is handled; saved histories go to the
		/// directory, and the licence answer is the one given.
		/// </summary>
		static void Capture(IEnumerable<byte[]> payloads, string directory, PokerMasterLicenseAnswer licence)
		{
			var options = new RoomOptions { Room = Rooms.PokerMaster, LiveHandsSavingDirectory = directory };
			// The licence answer and decryptor are static, shared state. They are saved here and
			// restored in finally so other tests see the old ones.
			var saved = (PokerMasterLicenseProvider.PokerMasterLicenseAnswer, LicenseProvider.Decryptor);
			var handled = new ManualResetEventSlim();
			// The login event carries the uuid boxed as a long.
			Action<object> onLogin = uuid => { if ((long)uuid == LastLogin) handled.Set(); };
			ConfigRooms.I.Rooms.Add(options);
			(PokerMasterLicenseProvider.PokerMasterLicenseAnswer, LicenseProvider.Decryptor) = (licence, new Decryptor(Key, Key));
			Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Subscribe(onLogin);
			var sniffer = new SharpPCapTrafficSniffer("tcp");
			try
			{
				var hub = new PokerMasterHub();
				Task.Run(() => hub.Run(sniffer));
				// AddPacket is non-public. Calling it by reflection feeds frames to the sniffer
				// without opening a capture device.
				var addPacket = typeof(SharpPCapTrafficSniffer).GetMethod("AddPacket", BindingFlags.NonPublic | BindingFlags.Instance);
				uint sequence = 1000;
				foreach (var payload in payloads.Append(Login(LastLogin)))
				{
					// Each payload travels from server port 9001 to client port 50123. The
					// sequence number grows by the payload length so the segments form one
					// contiguous stream.
					var tcp = new TcpPacket(9001, 50123) { SequenceNumber = sequence, PayloadData = payload };
					var ip = new IPv4Packet(IPAddress.Parse("10.0.0.9"), IPAddress.Parse("10.0.0.2")) { PayloadPacket = tcp };
					// This fills in the IPv4 lengths and checksum so ip.Bytes is a consistent
					// packet. LinkLayers.Raw means the capture starts at the IP header.
					ip.UpdateCalculatedValues();
					addPacket.Invoke(sniffer, new object[] { new RawCapture(LinkLayers.Raw, new PosixTimeval(), ip.Bytes) });
					sequence += (uint)payload.Length;
				}
				// Fails if the last login is not handled within 20 seconds.
				Assert.True(handled.Wait(20000));
			}
			finally
			{
				sniffer.Dispose();
				Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Unsubscribe(onLogin);
				(PokerMasterLicenseProvider.PokerMasterLicenseAnswer, LicenseProvider.Decryptor) = saved;
				ConfigRooms.I.Rooms.Remove(options);
			}
		}

		static PokerMasterLicenseAnswer Trial(bool isActive) =>
			new PokerMasterLicenseAnswer { EncryptedTrialInfo = SymmetricCryptHelper.Encrypt(Serialize(new TrialInfo { IsActive = isActive }), Key, Key) };

		/// <summary>
		/// Null when the hand was not imported.
		/// </summary>
		static Hand HandInDatabase(long game) =>
			"SELECT hh FROM handhistory WHERE room_id = @room AND game_number = @game"
				.ExecuteQuery(x => Hand.FromHandHistory(x.GetString(0), null, null, null, true), null, new NpgsqlParameter("room", (int)Rooms.PokerMaster), new NpgsqlParameter("game", game))
				.SingleOrDefault();

		static string SavedHistories(string directory) =>
			File.ReadAllText(Path.Combine(directory, "PokerMaster", Played.Year.ToString(), Played.Month.ToString(), Played.Day.ToString(), "Club 7.txt"));

		static string TempDirectory() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Finds no window and notes the room and table of each hand it is asked for.
		/// </summary>
		class Tables : IFindTable
		{
			public readonly List<string> Asked = new List<string>();
			public IntPtr FindTable(Hand hand)
			{
				Asked.Add(hand.Room + " " + hand.TableName);
				return IntPtr.Zero;
			}
		}

		[Fact]
		public void TwoCapturedHandsAreSavedAndImportedWithTheirRoomBoardAndWinner()
		{
			var directory = TempDirectory();
			// Dropping the last byte leaves a ciphertext that is not a whole number of blocks, so
			// it cannot decrypt.
			var broken = Encrypted(Act(720001, 1, ActionType.Raise, 18));
			var packets = new List<byte[]> { Login(Hero) };
			packets.AddRange(Showdown(720001).Select(State));
			// Index 4 puts the broken message after the login, the start and the first two
			// actions. The hand is still expected to be saved whole.
			packets.Insert(4, Framed(TEXAS_CMD.Cmd_SCGameRoomStateChange, Hero, broken.Take(broken.Length - 1).ToArray()));
			packets.AddRange(Uncalled(720002).Select(State));
			var tables = new Tables();
			Workflow.RegisterInstance<IFindTable>(tables);
			try
			{
				Capture(packets, directory, Trial(true));

				// Every hand is looked up by the room and table name from its state changes.
				Assert.Equal(new[] { "PokerMaster Club 7" }, tables.Asked.Distinct());

				var saved = SavedHistories(directory);
				// Splitting on the header gives one more piece than the number of hands.
				Assert.Equal(2, saved.Split("Game started at").Length - 1);
				Assert.Contains("Game ID: 720001 1/2 PMS_Club 7 (Hold'em) 6-max", saved);
				var showdown = HandInDatabase(720001);
				var uncalled = HandInDatabase(720002);
				Assert.Equal(("Jh8c3s2d9h", "2c3d4h"), (showdown.Board.BoardStr, uncalled.Board.BoardStr));
				Assert.Equal((Rooms.PokerMaster, "Ann", 158.0), (showdown.Room, showdown.Players.Single(x => x.IsWinner).Nickname, showdown.FinalPotSize));
				Assert.Equal(("Ann", 13.0), (uncalled.Players.Single(x => x.IsWinner).Nickname, uncalled.GetPlayer(1).Collected));
			}
			finally
			{
				Workflow.RegisterInstance<IFindTable>(null);
				if (Directory.Exists(directory))
					Directory.Delete(directory, true);
			}
		}

		[Fact]
		public void NoCapturedHandIsSavedUnderTheLicenceServersRefusal()
		{
			var directory = TempDirectory();

			// With an inactive trial nothing is written, not even the directory.
			Capture(new[] { Login(Hero) }.Concat(Showdown(720011).Concat(Uncalled(720012)).Select(State)), directory, Trial(false));

			Assert.False(Directory.Exists(directory));
			Assert.Null(HandInDatabase(720011));
			Assert.Null(HandInDatabase(720012));
		}

		[Fact]
		public void AHandSentTwiceIsSavedAndImportedOnce()
		{
			var directory = TempDirectory();
			// The database is shared through the fixture, so the count is compared with its value
			// before the capture.
			var before = DatabaseService.GetHandsCount();
			try
			{
				Capture(new[] { Login(Hero) }.Concat(Uncalled(720021).Concat(Uncalled(720021)).Select(State)), directory, Trial(true));

				Assert.Equal(1, SavedHistories(directory).Split("Game ID: 720021").Length - 1);
				Assert.Equal(before + 1, DatabaseService.GetHandsCount());
			}
			finally
			{
				if (Directory.Exists(directory))
					Directory.Delete(directory, true);
			}
		}
	}
}
