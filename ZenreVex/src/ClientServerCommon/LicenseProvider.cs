using System.IO;
using ProtoBuf;
using LicenseInfoAnswer = CalsaLia.LicenseInfoAnswer;
using TrialInfoAnswer = CalsaLia.TrialInfoAnswer;

namespace ClientServerCommon
{
	/// <summary>
	/// The answers the licence server gave and the decryptor of their contents; null until the
	/// licence client has asked, which readers take as no licence and no trial.
	/// </summary>
	public static class LicenseProvider
	{
		public static LicenseInfoAnswer LicenseInfoAnswer;
		public static TrialInfoAnswer TrialInfoAnswer;
		public static Decryptor Decryptor;
	}

	[ProtoContract]
	public class TrialInfo
	{
		[ProtoMember(1)]
		public bool IsActive;
		[ProtoMember(2)]
		public int DaysLeft;
	}

	/// <summary>
	/// Decrypts the protobuf messages of one session with its key and IV.
	/// </summary>
	public class Decryptor
	{
		private readonly byte[] key;
		private readonly byte[] iv;

		public Decryptor(byte[] key, byte[] iv)
		{
			this.key = key;
			this.iv = iv;
		}

		public T Decrypt<T>(byte[] data)
		{
			using (var stream = new MemoryStream(SymmetricCryptHelper.Decrypt(data, key, iv)))
				return Serializer.Deserialize<T>(stream);
		}
	}
}
