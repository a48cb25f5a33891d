using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex
{
	public interface IFingerPrintProvider
	{
		string GetFingerPrint();
	}

	/// <summary>
	/// Identifies the machine: a hash of its name, processor count, system and network adapters'
	/// hardware addresses.
	/// </summary>
	public class FingerPrintProvider : IFingerPrintProvider
	{
		public string GetFingerPrint()
		{
			var addresses = NetworkInterface.GetAllNetworkInterfaces()
				.Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(x => x.GetPhysicalAddress().ToString()).Where(x => x.Length > 0).OrderBy(x => x);
			var text = string.Join("|", new[] { Environment.MachineName, Environment.ProcessorCount.ToString(), Environment.OSVersion.Platform.ToString() }.Concat(addresses));
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)), 0, 16);
		}
	}
}
