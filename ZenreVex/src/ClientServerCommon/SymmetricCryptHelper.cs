using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// AES (CBC, PKCS7) encryption of byte arrays with a given key and IV.
    /// </summary>
    public static class SymmetricCryptHelper
    {
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.EncryptCbc(data, iv);
            }
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return aes.DecryptCbc(data, iv);
            }
        }
    }
}
