/*
 * Keeps the client's serial key in memory and in an encrypted file, and loads it lazily from that
 * file on first read. SetSerialKey updates the cached value and rewrites the file, ReadKey
 * decrypts and parses the file, and ClearKey deletes the file and resets the cache. Encryption and
 * decryption both use the Key and Iv set in the static constructor.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using ClientServerCommon;
using Common;
using JetBrains.Annotations;

namespace ZenreVex
{
	[UsedImplicitly]
	public class SerialKeyProvider
	{
		#region Static Fields

		public static Guid? _serialKey;
		public static Guid? SerialKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Null also covers "no file found", so every read while the cache is empty checks
				// the file again until a key appears.
				if (!_serialKey.HasValue)
				{
					_serialKey = ReadKey();
				}
				return _serialKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serialKey = value;
			}
		}


		const string FILENAME = "appoptions";

		private static byte[] Key;
		private static byte[] Iv;

		#endregion

		#region Static Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSerialKey(Guid key, string fileName = FILENAME)
		{
			SerialKey = new Guid?(key);
			// File.Create truncates an existing file, so any earlier key is replaced.
			using (FileStream stream = File.Create(fileName))
			{
				// The Guid is encrypted as its default text form in UTF-16; ReadKey reverses these
				// same steps.
				byte[] bytes = SymmetricCryptHelper.Encrypt(Encoding.Unicode.GetBytes(key.ToString()), Key, Iv);
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid? ReadKey(string fileName = FILENAME)
		{
			Guid? result;
			if (!File.Exists(fileName))
			{
				result = null;
				return result;
			}
			using (var fs = File.OpenRead(fileName))
			{
				var bytes = fs.ReadBytesByChunks(1024);
				// If the decrypted text is not a Guid, Guid.Parse throws FormatException to the
				// caller, including the SerialKey getter.
				result = Guid.Parse(Encoding.Unicode.GetString(SymmetricCryptHelper.Decrypt(bytes, Key, Iv)));
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearKey()
		{
			FileHelper.RemoveIfExists("appoptions");
			// Resetting the cache to null makes the next read consult the file again.
			SerialKey = null;
		}

		#endregion
		#region Static Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		static SerialKeyProvider()
		{
			// Placeholder key material; the real values are supplied separately.
			Key = new byte[16];
			Iv = new byte[16];
		}

		#endregion
	}
}
