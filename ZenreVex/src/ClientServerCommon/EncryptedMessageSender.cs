using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Common;
using Microsoft.ApplicationInsights;
using ProtoBuf;
using ZenreVex;

namespace ClientServerCommon
{
	/// <summary>
	/// The licence client's channel to the server.
	/// </summary>
	public interface IEncryptedMessageSender
	{
	}

	/// <summary>
	/// Talks to the licence server: first obtains a session key (sent encrypted with a fresh RSA
	/// key), then sends requests and reads answers encrypted with it; while the server cannot be
	/// reached it retries every few seconds and tells the observer, if one is given.
	/// </summary>
	public class EncryptedMessageSender : IEncryptedMessageSender
	{
		private const int RetryDelayMs = 5000;

		private readonly MessageSenderClient _client;
		private readonly SessionAdvanced _log;
		private readonly ClientPacketHeader _header;
		private readonly TelemetryClient _telemetry;
		private byte[] _key;
		private byte[] _iv;

		public Decryptor Decryptor { get; private set; }

		public ClientPacketHeader Header => _header;

		public EncryptedMessageSender(MessageSenderClient client, SessionAdvanced log, ClientPacketHeader header, TelemetryClient telemetry)
		{
			_client = client;
			_log = log;
			_header = header;
			_telemetry = telemetry;
		}

		public async Task RequestKeyUntilConnectedAsync(ILoadStatusObserver observer)
		{
			using (var rsa = RSA.Create(2048))
			{
				var keyIv = rsa.Decrypt(await SendUntilConnectedAsync("Key", rsa.ExportRSAPublicKey(), observer), RSAEncryptionPadding.OaepSHA256);
				_key = keyIv.Take(16).ToArray();
				_iv = keyIv.Skip(16).ToArray();
				Decryptor = new Decryptor(_key, _iv);
			}
		}

		public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequest<TAnswer> request, ILoadStatusObserver observer)
		{
			using (var stream = new MemoryStream())
			{
				Serializer.NonGeneric.Serialize(stream, request);
				var body = SymmetricCryptHelper.Encrypt(stream.ToArray(), _key, _iv);
				return Decryptor.Decrypt<TAnswer>(await SendUntilConnectedAsync(request.GetType().Name, body, observer));
			}
		}

		private async Task<byte[]> SendUntilConnectedAsync(string request, byte[] body, ILoadStatusObserver observer)
		{
			var packet = new ClientPacket { Header = _header, Request = request, Body = body }.SerializeToBytes();
			var lost = false;
			while (true)
			{
				try
				{
					var answer = await _client.SendAsync(packet);
					if (lost)
						observer?.OnReconnected();
					return answer;
				}
				catch (Exception ex) when (ex is IOException || ex is SocketException || ex is OperationCanceledException)
				{
					if (!lost)
					{
						_log.LogException("Licence server " + request, ex, Gurock.SmartInspect.Level.Warning);
						_telemetry.TrackException(ex);
						observer?.OnConnectionLost();
					}
					lost = true;
					await Task.Delay(RetryDelayMs);
				}
			}
		}
	}
}
