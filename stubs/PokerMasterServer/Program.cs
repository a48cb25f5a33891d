// Stand-in for the PokerMaster game server (the real one is not part of this project). It listens on
// 127.0.0.1 (port: first argument, else 47900), connects a client of its own, and plays to it over
// that loopback connection a login and two hands of room state changes, then exits. The framing is
// the project's own choice, not the game's known protocol: a 0xFE byte, the packet's whole length as
// a big-endian int, then an SCPacket (protobuf); the login's body holds the user's key in clear, and
// every room state change is AES-ECB encrypted with it. Game numbers come from the clock, so each run
// plays new hands.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using ProtoBuf;

namespace PokerMasterServer
{
    public static class Program
    {
        private const long UserUuid = 10001;
        private static readonly byte[] Key = RandomNumberGenerator.GetBytes(16);

        public static async Task Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 47900);
            listener.Start();
            Console.WriteLine("PokerMaster server stand-in on " + listener.LocalEndpoint);
            using var client = new TcpClient();
            await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            var reading = client.GetStream().CopyToAsync(Stream.Null);
            using (var connection = await listener.AcceptTcpClientAsync())
            {
                connection.NoDelay = true;
                var stream = connection.GetStream();
                await SendAsync(stream, TEXAS_CMD.Cmd_SCLoginRes, Serialize(new SCLoginRes { Key = Key }));
                var game = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 10;
                foreach (var change in FoldedToTheTurnBet(game + 1).Concat(ShowdownOfTwoPairs(game + 2)))
                {
                    using var aes = Aes.Create();
                    aes.Key = Key;
                    await SendAsync(stream, TEXAS_CMD.Cmd_SCGameRoomStateChange, aes.EncryptEcb(Serialize(change), PaddingMode.PKCS7));
                    Console.WriteLine($"#{change.GameNumber} {change.State} {change.ActionSeat} {change.Action} {change.ActionAmount} {change.Board}");
                }
            }
            await reading;
        }

        /// <summary>
        /// One packet in the framing, given time to leave in a segment of its own.
        /// </summary>
        private static async Task SendAsync(NetworkStream stream, TEXAS_CMD cmd, byte[] body)
        {
            var packet = Serialize(new SCPacket { ECmd = cmd, Uuid = UserUuid, Body = body });
            var bytes = new byte[5 + packet.Length];
            bytes[0] = 0xFE;
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(1), bytes.Length);
            packet.CopyTo(bytes, 5);
            await stream.WriteAsync(bytes);
            await Task.Delay(300);
        }

        private static byte[] Serialize<T>(T message)
        {
            using var stream = new MemoryStream();
            Serializer.Serialize(stream, message);
            return stream.ToArray();
        }

        /// <summary>
        /// The table after a change: blinds 0.5/1, four players on six seats (the user on seat 1),
        /// the button on the given seat and the blinds on the next two players.
        /// </summary>
        private static SCGameRoomStateChange Table(long game, int button, GameRoomState state)
        {
            var players = new[] { 1, 2, 4, 6 };
            var next = Array.IndexOf(players, button);
            return new SCGameRoomStateChange
            {
                RoomId = 3301, RoomName = "Stand-in 1", GameNumber = game, State = state, Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                SeatsCount = 6, SmallBlind = 0.5, BigBlind = 1, DealerSeat = button,
                SmallBlindSeat = players[(next + 1) % 4], BigBlindSeat = players[(next + 2) % 4],
                Seats = new List<GameRoomSeat>
                {
                    new GameRoomSeat { Seat = 1, Uuid = UserUuid, Nickname = "Hero", Stack = 200 },
                    new GameRoomSeat { Seat = 2, Uuid = 10002, Nickname = "Mia", Stack = 200 },
                    new GameRoomSeat { Seat = 4, Uuid = 10004, Nickname = "Raj", Stack = 200 },
                    new GameRoomSeat { Seat = 6, Uuid = 10006, Nickname = "Tom", Stack = 200 }
                }
            };
        }

        private static SCGameRoomStateChange Started(long game, int button, string userCards)
        {
            var change = Table(game, button, GameRoomState.HandStarted);
            change.Seats[0].Cards = userCards;
            return change;
        }

        /// <summary>
        /// An action with the seat's total on the street; a bet is sent as a raise.
        /// </summary>
        private static SCGameRoomStateChange Acted(long game, int button, int seat, ActionType action, double total = 0)
        {
            var change = Table(game, button, GameRoomState.PlayerActed);
            (change.ActionSeat, change.Action, change.ActionAmount) = (seat, action, total);
            return change;
        }

        private static SCGameRoomStateChange Dealt(long game, int button, string board)
        {
            var change = Table(game, button, GameRoomState.BoardDealt);
            change.Board = board;
            return change;
        }

        /// <summary>
        /// What each seat took from the pot, its uncalled bet included, and the cards shown.
        /// </summary>
        private static SCGameRoomStateChange Ended(long game, int button, double pot, params (int Seat, double Won, string Cards)[] results)
        {
            var change = Table(game, button, GameRoomState.HandEnded);
            change.Pot = pot;
            foreach (var (seat, won, cards) in results)
                (change.Seats.Single(x => x.Seat == seat).Won, change.Seats.Single(x => x.Seat == seat).Cards) = (won, cards);
            return change;
        }

        /// <summary>
        /// Raj raises, three see the flop, Raj bets flop and turn and takes the pot when Mia folds.
        /// </summary>
        private static IEnumerable<SCGameRoomStateChange> FoldedToTheTurnBet(long game)
        {
            yield return Started(game, 6, "9c8c");
            yield return Acted(game, 6, 4, ActionType.Raise, 3);
            yield return Acted(game, 6, 6, ActionType.Fold);
            yield return Acted(game, 6, 1, ActionType.Call, 3);
            yield return Acted(game, 6, 2, ActionType.Call, 3);
            yield return Dealt(game, 6, "Kd7s2c");
            yield return Acted(game, 6, 1, ActionType.Check);
            yield return Acted(game, 6, 2, ActionType.Check);
            yield return Acted(game, 6, 4, ActionType.Raise, 5);
            yield return Acted(game, 6, 1, ActionType.Fold);
            yield return Acted(game, 6, 2, ActionType.Call, 5);
            yield return Dealt(game, 6, "Kd7s2c9h");
            yield return Acted(game, 6, 2, ActionType.Check);
            yield return Acted(game, 6, 4, ActionType.Raise, 12);
            yield return Acted(game, 6, 2, ActionType.Fold);
            yield return Ended(game, 6, 19, (4, 31, null));
        }

        /// <summary>
        /// The user three-bets Tom, bets the flop, checks the turn, calls Tom's river bet and wins
        /// the showdown with aces up.
        /// </summary>
        private static IEnumerable<SCGameRoomStateChange> ShowdownOfTwoPairs(long game)
        {
            yield return Started(game, 1, "AcKc");
            yield return Acted(game, 1, 6, ActionType.Raise, 3);
            yield return Acted(game, 1, 1, ActionType.Raise, 9);
            yield return Acted(game, 1, 2, ActionType.Fold);
            yield return Acted(game, 1, 4, ActionType.Fold);
            yield return Acted(game, 1, 6, ActionType.Call, 9);
            yield return Dealt(game, 1, "AhTd4c");
            yield return Acted(game, 1, 6, ActionType.Check);
            yield return Acted(game, 1, 1, ActionType.Raise, 10);
            yield return Acted(game, 1, 6, ActionType.Call, 10);
            yield return Dealt(game, 1, "AhTd4c4s");
            yield return Acted(game, 1, 6, ActionType.Check);
            yield return Acted(game, 1, 1, ActionType.Check);
            yield return Dealt(game, 1, "AhTd4c4sJc");
            yield return Acted(game, 1, 6, ActionType.Raise, 25);
            yield return Acted(game, 1, 1, ActionType.Call, 25);
            yield return Ended(game, 1, 89.5, (1, 89.5, "AcKc"), (6, 0, "QhQs"));
        }
    }
}
