// Stand-in for the licence, version and key server that ZenreVex.Loader talks to (the real one is
// not part of this project). It listens on 127.0.0.1 (port: first argument, else 47800, as in
// servers.txt), answers the key exchange and the version request (the client's own version is
// current), and refuses every licence, trial and PokerMaster licence.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using CalsaLia;
using ClientServerCommon;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The licence server's PokerMaster answer as the client reads it; a refusal holds no subscription.
    /// </summary>
    [ProtoContract]
    public class PokerMasterLicenseAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedTrialInfo;
    }
}

namespace LicenseServer
{
    public static class Program
    {
        private static readonly ConcurrentDictionary<string, (byte[] Key, byte[] Iv)> Sessions = new ConcurrentDictionary<string, (byte[], byte[])>();

        public static async Task Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 47800);
            listener.Start();
            Console.WriteLine("Licence server stand-in on " + listener.LocalEndpoint);
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private static async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var packet = Deserialize<ClientPacket>(await MessageSenderClient.ReadAsync(stream, CancellationToken.None));
                    Console.WriteLine(packet.Request + " from " + packet.Header?.FingerPrint);
                    await MessageSenderClient.WriteAsync(stream, Answer(packet), CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private static byte[] Answer(ClientPacket packet)
        {
            if (packet.Request == "Key")
            {
                var session = (RandomNumberGenerator.GetBytes(16), RandomNumberGenerator.GetBytes(16));
                Sessions[packet.Header.FingerPrint] = session;
                using (var rsa = RSA.Create())
                {
                    rsa.ImportRSAPublicKey(packet.Body, out _);
                    return rsa.Encrypt(session.Item1.Concat(session.Item2).ToArray(), RSAEncryptionPadding.OaepSHA256);
                }
            }

            var (key, iv) = Sessions[packet.Header.FingerPrint];
            byte[] Encrypt(object message)
            {
                using (var stream = new MemoryStream())
                {
                    Serializer.NonGeneric.Serialize(stream, message);
                    return SymmetricCryptHelper.Encrypt(stream.ToArray(), key, iv);
                }
            }

            object answer;
            switch (packet.Request)
            {
                case nameof(VersionInfoRequest):
                    var request = Deserialize<VersionInfoRequest>(SymmetricCryptHelper.Decrypt(packet.Body, key, iv));
                    answer = new VersionInfoAnswer { CurrentVersion = request.CurrentClientVersion };
                    break;
                case nameof(LicenseInfoRequest):
                    answer = new LicenseInfoAnswer { EncryptedSubscriptionInfo = Encrypt(new SubscriptionInfo { IsEmpty = true }) };
                    break;
                case nameof(TrialInfoRequest):
                    answer = new TrialInfoAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo()) };
                    break;
                case nameof(PokerMasterLicenseRequest):
                    answer = new PokerMasterLicenseAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo()) };
                    break;
                default:
                    throw new InvalidOperationException("Unknown request " + packet.Request);
            }
            return Encrypt(answer);
        }

        private static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
