/*
 * Encrypt and Decrypt share one layout: 16 salt bytes, then the IV (one AES block, 16 bytes), then
 * the cipher text, all as one base64 string. Both get the key through DeriveKey, so changing
 * SaltSize, KeySize or Iterations leaves text encrypted earlier unreadable. The cipher runs with
 * Aes.Create's defaults, CBC mode with PKCS7 padding, and KeySize of 32 bytes selects AES-256.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Sylania.Common
{
    /// <summary>
    /// AES encryption of text with a password, giving base64 text. The key comes from the password
    /// and a random salt; the salt and the IV go in front of the cipher text.
    /// </summary>
    public static class AES
    {
        private const int SaltSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string password)
        {
            // A new random salt on every call gives a new key, so the same text and password
            // encrypt to different output each time.
            byte[] salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(password, salt);
                aes.GenerateIV();

                using (var stream = new MemoryStream())
                {
                    // Salt and IV go in before the CryptoStream wraps the stream, so they stay
                    // unencrypted at the front, where Decrypt reads them.
                    stream.Write(salt, 0, salt.Length);
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                    }
                    // ToArray runs only after the CryptoStream's using block has closed, because
                    // disposing it writes the final padded block.
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws on text that is not base64, or was encrypted with another password.
        /// </summary>
        public static string Decrypt(string cipherText, string password)
        {
            byte[] data = Convert.FromBase64String(cipherText);

            using (Aes aes = Aes.Create())
            {
                byte[] salt = new byte[SaltSize];
                // BlockSize is in bits (128 for AES), so this gives 16 bytes, the IV length that
                // Encrypt wrote.
                byte[] iv = new byte[aes.BlockSize / 8];
                // Input shorter than 32 bytes makes Array.Copy throw before any decryption starts.
                Array.Copy(data, 0, salt, 0, salt.Length);
                Array.Copy(data, salt.Length, iv, 0, iv.Length);
                aes.Key = DeriveKey(password, salt);
                aes.IV = iv;

                int offset = salt.Length + iv.Length;
                using (var stream = new MemoryStream(data, offset, data.Length - offset))
                using (var crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    // A wrong password usually surfaces here as a padding CryptographicException.
                    return reader.ReadToEnd();
                }
            }
        }

        private static byte[] DeriveKey(string password, byte[] salt)
        {
            // The same password and salt always give the same 32 bytes, which is how Decrypt
            // rebuilds Encrypt's key.
            using (var derive = new Rfc2898DeriveBytes(password, salt, Iterations, HashAlgorithmName.SHA256))
            {
                return derive.GetBytes(KeySize);
            }
        }
    }
}
