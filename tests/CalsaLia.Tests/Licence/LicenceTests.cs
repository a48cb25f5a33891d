using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using ProtoBuf;
using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Licence
{
	public class LicenceTests
	{
		static byte[] Encrypt<T>(T info, byte[] key, byte[] iv)
		{
			var stream = new MemoryStream();
			Serializer.Serialize(stream, info);
			return SymmetricCryptHelper.Encrypt(stream.ToArray(), key, iv);
		}

		class Observer : ILoadStatusObserver
		{
			public int Lost;
			public void OnStatusChanged(string status) { }
			public void OnConnectionLost() => Lost++;
			public void OnReconnected() { }
		}

		[Fact]
		public async Task ClientGetsSessionKeyThenSendsAndReadsEncryptedMessages()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			byte[] key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
			var server = Task.Run(async () =>
			{
				for (var i = 0; i < 2; i++)
					using (var client = await listener.AcceptTcpClientAsync())
					{
						var stream = client.GetStream();
						var length = new byte[4];
						await stream.ReadExactlyAsync(length);
						var data = new byte[BitConverter.ToInt32(length)];
						await stream.ReadExactlyAsync(data);
						var packet = Serializer.Deserialize<ClientPacket>(new MemoryStream(data));
						Assert.Equal("FP", packet.Header.FingerPrint);
						byte[] answer;
						if (i == 0)
						{
							using var rsa = RSA.Create();
							rsa.ImportRSAPublicKey(packet.Body, out _);
							answer = rsa.Encrypt(key.Concat(iv).ToArray(), RSAEncryptionPadding.OaepSHA256);
						}
						else
						{
							var request = Serializer.Deserialize<VersionInfoRequest>(new MemoryStream(SymmetricCryptHelper.Decrypt(packet.Body, key, iv)));
							answer = Encrypt(new VersionInfoAnswer { CurrentVersion = request.CurrentClientVersion, IsRequired = true }, key, iv);
						}
						await stream.WriteAsync(BitConverter.GetBytes(answer.Length));
						await stream.WriteAsync(answer);
					}
			});
			var sender = new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 10000), new SessionAdvanced(SiAuto.Si, "Test"),
				new ClientPacketHeader("FP", null, null, "M", null, new Version(1, 2, 3)), new TelemetryClient(new TelemetryConfiguration { DisableTelemetry = true }));
			var observer = new Observer();

			await sender.RequestKeyUntilConnectedAsync(observer);
			var answer = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "1.2.3" }, observer);
			await server;
			listener.Stop();

			Assert.Equal("1.2.3", answer.CurrentVersion);
			Assert.True(answer.IsRequired);
			Assert.Equal(0, observer.Lost);
		}

		[Fact]
		public void PokerMasterHandsAreSavedOnlyUnderAnActiveTrialOrSubscription()
		{
			byte[] key = new byte[16], iv = new byte[16];
			var decryptor = new Decryptor(key, iv);
			bool Allowed(PokerMasterLicenseAnswer answer) => PokerMasterLicenseProvider.IsHhSavingAllowed(null, answer.PokerMasterSubscriptionInfo(decryptor), answer.TrialInfo(decryptor));

			Assert.False(Allowed(new PokerMasterLicenseAnswer()));
			Assert.False(Allowed(new PokerMasterLicenseAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo { DaysLeft = 3 }, key, iv) }));
			Assert.True(Allowed(new PokerMasterLicenseAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo { IsActive = true }, key, iv) }));
			Assert.True(Allowed(new PokerMasterLicenseAnswer { EncryptedSubscriptionInfo = Encrypt(new PokerMasterSubscriptionInfo { IsActive = true }, key, iv) }));
		}

		[Fact]
		public void SerialKeyIsStoredEncryptedAndReadBack()
		{
			var file = Path.GetTempFileName();
			var saved = SerialKeyProvider._serialKey;
			try
			{
				var key = Guid.NewGuid();
				SerialKeyProvider.SetSerialKey(key, file);
				Assert.DoesNotContain(key.ToString(), File.ReadAllText(file));
				Assert.Equal(key, SerialKeyProvider.ReadKey(file));
				File.Delete(file);
				Assert.Null(SerialKeyProvider.ReadKey(file));
			}
			finally
			{
				SerialKeyProvider._serialKey = saved;
				File.Delete(file);
			}
		}
	}
}
