using System.Security.Cryptography;
using CalsaLia.PokerMasterCore.Services;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Decrypts a PokerMaster packet body with the user's key (AES, ECB, PKCS7 padding); null when
    /// the key doesn't fit the body.
    /// </summary>
    public class PokerMasterBodyDecryptor : IPokerMasterBodyDecryptor
    {
        public byte[] Decrypt(byte[] body, byte[] key)
        {
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = key;
                    return aes.DecryptEcb(body, PaddingMode.PKCS7);
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
