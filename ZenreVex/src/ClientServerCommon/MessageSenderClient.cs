using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ClientServerCommon
{
	/// <summary>
	/// Sends one message to the licence server over a new TCP connection and reads its answer; each
	/// message is framed by its length (4 bytes, little-endian). A timeout of 0 waits without limit.
	/// </summary>
	public class MessageSenderClient
	{
		private readonly string _ip;
		private readonly int _port;
		private readonly int _timeout;

		public MessageSenderClient(string ip, int port, int timeout)
		{
			_ip = ip;
			_port = port;
			_timeout = timeout;
		}

		public async Task<byte[]> SendAsync(byte[] message)
		{
			using (var cancel = _timeout > 0 ? new CancellationTokenSource(_timeout) : new CancellationTokenSource())
			using (var client = new TcpClient())
			{
				await client.ConnectAsync(_ip, _port, cancel.Token);
				var stream = client.GetStream();
				await WriteAsync(stream, message, cancel.Token);
				return await ReadAsync(stream, cancel.Token);
			}
		}

		internal static async Task WriteAsync(Stream stream, byte[] message, CancellationToken token)
		{
			await stream.WriteAsync(BitConverter.GetBytes(message.Length), token);
			await stream.WriteAsync(message, token);
		}

		internal static async Task<byte[]> ReadAsync(Stream stream, CancellationToken token)
		{
			var length = new byte[4];
			await stream.ReadExactlyAsync(length, token);
			var message = new byte[BitConverter.ToInt32(length, 0)];
			await stream.ReadExactlyAsync(message, token);
			return message;
		}
	}
}
