/*
 * A fresh random salt is drawn for each encryption, so the same text and secret give a different
 * cipher text every time. The salt is stored in front of the cipher bytes. Decryption reads the
 * salt back from there and rebuilds the same key and IV with Create.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Commons
{
    /// <summary>
    /// AES encryption of a string under a shared secret; key and IV are derived from the secret and a
    /// random salt, which leads the base64 cipher text.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// Both methods split at this size. Changing it makes text that is already stored
        /// undecryptable.
        /// </summary>
        const int SaltSize = 16;

        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);

            using (var aes = Create(sharedSecret, salt))
            using (var encryptor = aes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(plainText);
                // The layout is 16 salt bytes followed by the AES output, all in one base64
                // string.
                return Convert.ToBase64String(salt.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
            }
        }

        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            var bytes = Convert.FromBase64String(cipherText);

            using (var aes = Create(sharedSecret, bytes.Take(SaltSize).ToArray()))
            using (var decryptor = aes.CreateDecryptor())
            {
                // The decryption starts at offset SaltSize, so the salt bytes are skipped.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, SaltSize, bytes.Length - SaltSize));
            }
        }

        static Aes Create(string sharedSecret, byte[] salt)
        {
            var aes = Aes.Create();
            using (var key = new Rfc2898DeriveBytes(sharedSecret, salt))
            {
                // With the default AES sizes this reads 32 key bytes, then 16 IV bytes.
                aes.Key = key.GetBytes(aes.KeySize / 8);
                aes.IV = key.GetBytes(aes.BlockSize / 8);
            }
            return aes;
        }
    }
}
