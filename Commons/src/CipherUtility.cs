/*
 * Encrypt and Decrypt have to be called with the same T, password and salt. Create derives key and
 * IV from those inputs alone. The same inputs therefore always give the same key and IV, and the
 * same value always gives the same cipher text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Commons
{
    /// <summary>
    /// Symmetric encryption of stored text with the algorithm T; key and IV are derived from
    /// password and salt, the cipher text is base64.
    /// </summary>
    public static class CipherUtility
    {
        public static string Encrypt<T>(string value, string password, string salt) where T : SymmetricAlgorithm, new()
        {
            using (var algorithm = Create<T>(password, salt))
            using (var encryptor = algorithm.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(value);
                // A null value makes Encoding.UTF8.GetBytes throw before anything is encrypted.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt<T>(string text, string password, string salt) where T : SymmetricAlgorithm, new()
        {
            using (var algorithm = Create<T>(password, salt))
            using (var decryptor = algorithm.CreateDecryptor())
            {
                var cipher = Convert.FromBase64String(text);
                // Text that is not base64 fails in FromBase64String. Cipher text made under other
                // inputs usually fails on its padding here.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        static T Create<T>(string password, string salt) where T : SymmetricAlgorithm, new()
        {
            var algorithm = new T();
            using (var bytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt)))
            {
                // The key is read first and the IV comes from the bytes right after it. For Aes at
                // 256/128 bits, that is 32 key bytes, then 16 IV bytes. Swapping these lines would
                // leave existing cipher text unreadable.
                algorithm.Key = bytes.GetBytes(algorithm.KeySize / 8);
                algorithm.IV = bytes.GetBytes(algorithm.BlockSize / 8);
            }
            return algorithm;
        }
    }
}
