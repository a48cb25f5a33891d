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
	/// <summary>
	/// Tests that change the process-wide current directory or shared statics join this collection,
	/// so xUnit runs them one at a time.
	/// </summary>
	[Collection("CurrentDirectory")]
	public class LicenceTests
	{
		/// <summary>
		/// Protobuf-serialises the object and encrypts the bytes with the session key, the form in
		/// which the server sends answers and the infos nested in them.
		/// </summary>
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

		/// <summary>
		/// Answers count packets like the licence server: the key exchange with the given session key,
		/// then each request with the answer's message encrypted with it.
		/// </summary>
		static Task Serve(TcpListener listener, int count, byte[] key, byte[] iv, Func<ClientPacket, object> answer)
		{
			// Each packet comes on its own connection, so the server accepts count clients. The
			// task ends only after all of them are answered.
			return Task.Run(async () =>
			{
				for (var i = 0; i < count; i++)
					using (var client = await listener.AcceptTcpClientAsync())
					{
						var stream = client.GetStream();
						var length = new byte[4];
						// The frame is a 4-byte length in BitConverter byte order, then that many
						// bytes of protobuf ClientPacket.
						await stream.ReadExactlyAsync(length);
						var data = new byte[BitConverter.ToInt32(length)];
						await stream.ReadExactlyAsync(data);
						var packet = Serializer.Deserialize<ClientPacket>(new MemoryStream(data));
						Assert.Equal("FP", packet.Header.FingerPrint);
						byte[] message;
						// In the key exchange the body is the client's RSA public key. The reply
						// is key followed by iv (16 + 16 = 32 bytes), encrypted with OAEP SHA-256.
						if (packet.Request == "Key")
						{
							using var rsa = RSA.Create();
							rsa.ImportRSAPublicKey(packet.Body, out _);
							message = rsa.Encrypt(key.Concat(iv).ToArray(), RSAEncryptionPadding.OaepSHA256);
						}
						else
							message = Encrypt(answer(packet), key, iv);
						// The reply uses the same length-prefixed framing as the request.
						await stream.WriteAsync(BitConverter.GetBytes(message.Length));
						await stream.WriteAsync(message);
					}
			});
		}

		static EncryptedMessageSender Sender(TcpListener listener)
		{
			return new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 10000), new SessionAdvanced(SiAuto.Si, "Test"),
				new ClientPacketHeader("FP", null, null, "M", null, new Version(1, 2, 3)), new TelemetryClient(new TelemetryConfiguration { DisableTelemetry = true }));
		}

		[Fact]
		public async Task ClientGetsSessionKeyThenSendsAndReadsEncryptedMessages()
		{
			// Port 0 lets the OS choose a free port. Sender reads it back from LocalEndpoint.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			byte[] key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
			// Two packets: the key exchange, then one VersionInfoRequest. The request body is
			// decrypted with the same key and iv the client received.
			var server = Serve(listener, 2, key, iv, packet =>
			{
				var request = Serializer.Deserialize<VersionInfoRequest>(new MemoryStream(SymmetricCryptHelper.Decrypt(packet.Body, key, iv)));
				return new VersionInfoAnswer { CurrentVersion = request.CurrentClientVersion, IsRequired = true };
			});
			var sender = Sender(listener);
			var observer = new Observer();

			await sender.RequestKeyUntilConnectedAsync(observer);
			var answer = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "1.2.3" }, observer);
			await server;
			listener.Stop();

			Assert.Equal("1.2.3", answer.CurrentVersion);
			Assert.True(answer.IsRequired);
			// Neither call needed a reconnect.
			Assert.Equal(0, observer.Lost);
		}

		[Fact]
		public async Task SubscriptionScreenShowsTheServersRefusalOfAnEnteredKey()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			byte[] key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
			var serialKey = Guid.NewGuid();
			var server = Serve(listener, 2, key, iv, packet =>
			{
				Assert.Equal(nameof(LicenseInfoRequest), packet.Request);
				Assert.Equal(serialKey, packet.Header.SerialKey);
				return new LicenseInfoAnswer { EncryptedSubscriptionInfo = Encrypt(new SubscriptionInfo { IsEmpty = true }, key, iv) };
			});
			var sender = Sender(listener);
			await sender.RequestKeyUntilConnectedAsync(new Observer());
			var registered = Workflow.Get<EncryptedMessageSender>();
			// Provider statics, the serial key, the registration and the current directory are
			// process-wide. They are saved here and restored in finally.
			var (answer, trial, decryptor, saved, cwd) = (LicenseProvider.LicenseInfoAnswer, LicenseProvider.TrialInfoAnswer, LicenseProvider.Decryptor, SerialKeyProvider._serialKey, Environment.CurrentDirectory);
			var dir = Directory.CreateTempSubdirectory().FullName;
			var changed = new TaskCompletionSource<object>();
			Action<object> onChanged = x => changed.TrySetResult(x);
			try
			{
				Environment.CurrentDirectory = dir;
				Workflow.RegisterInstance(sender);
				LicenseProvider.TrialInfoAnswer = null;
				var viewModel = new SubscriptionViewModel();
				Workflow.EventAggregator.GetEvent<SubscriptionChanged>().Subscribe(onChanged);

				// A malformed key must get a message without a request. If it were sent, the
				// server's serialKey assertion would fail.
				viewModel.SerialKeyText = "not a key";
				viewModel.ActivateCommand.Execute(null);
				Assert.NotNull(viewModel.ActivationMessage);
				viewModel.SerialKeyText = serialKey.ToString();
				viewModel.ActivateCommand.Execute(null);
				// Both waits are bounded, so a missing reply or event fails the test instead of
				// hanging it.
				await server.WaitAsync(TimeSpan.FromSeconds(30));
				await changed.Task.WaitAsync(TimeSpan.FromSeconds(30));

				// The entered key is stored even though the server answered with an empty
				// subscription.
				Assert.Equal(serialKey, SerialKeyProvider.ReadKey());
				Assert.True(viewModel.IsSubscriptionEmpty);
				Assert.False(viewModel.IsSubscriptionActive || viewModel.IsTrialActive || viewModel.IsAllLimitsAvailable);
				Assert.False(viewModel.ChangePlanCommand.CanExecute(null));
			}
			finally
			{
				Workflow.EventAggregator.GetEvent<SubscriptionChanged>().Unsubscribe(onChanged);
				Workflow.RegisterInstance(registered);
				(LicenseProvider.LicenseInfoAnswer, LicenseProvider.TrialInfoAnswer, LicenseProvider.Decryptor, SerialKeyProvider._serialKey) = (answer, trial, decryptor, saved);
				Environment.CurrentDirectory = cwd;
				Directory.Delete(dir, true);
				listener.Stop();
			}
		}

		[Fact]
		public void PokerMasterHandsAreSavedOnlyUnderAnActiveTrialOrSubscription()
		{
			// Any key works here as long as Encrypt and the Decryptor use the same one.
			byte[] key = new byte[16], iv = new byte[16];
			var decryptor = new Decryptor(key, iv);
			bool Allowed(PokerMasterLicenseAnswer answer) => PokerMasterLicenseProvider.IsHhSavingAllowed(null, answer.PokerMasterSubscriptionInfo(decryptor), answer.TrialInfo(decryptor));

			// No trial and no subscription gives false. A trial with days left but not active also
			// gives false.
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
				// The file must not hold the key's text form.
				Assert.DoesNotContain(key.ToString(), File.ReadAllText(file));
				Assert.Equal(key, SerialKeyProvider.ReadKey(file));
				File.Delete(file);
				// A missing file reads back as null.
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
