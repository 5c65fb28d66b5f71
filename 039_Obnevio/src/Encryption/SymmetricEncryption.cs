using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Obnevio.Encryption
{
    /// <summary>
    /// AES encryption of the encryption provider: a 256-bit key derived from the key text, and
    /// a random salt per encryption that serves as the initialisation vector (CBC, PKCS7).
    /// </summary>
    public static class AESSymmetricEncryption
    {
        private const int SaltLength = 16;

        /// <summary>
        /// The AES key of the key text: the SHA-256 hash of its UTF-8 bytes.
        /// </summary>
        public static byte[] GenerateEncryptionKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
        }

        /// <summary>
        /// Encrypts the data with the key and a new random salt, which is returned for Decrypt.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key, out byte[] salt)
        {
            salt = new byte[SaltLength];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            using (Aes aes = Create(key, salt))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return Transform(encryptor, data);
            }
        }

        /// <summary>
        /// Decrypts data made by Encrypt with the same key and salt.
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] salt)
        {
            using (Aes aes = Create(key, salt))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Transform(decryptor, data);
            }
        }

        private static Aes Create(byte[] key, byte[] salt)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            aes.IV = salt;
            return aes;
        }

        internal static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write))
                {
                    crypto.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// Decryption of values written by the TripleDES encryption of earlier versions (ECB,
    /// PKCS7), for reading them after the change to AES.
    /// </summary>
    public static class TripleDESSymmetricEncryption
    {
        /// <summary>
        /// Decrypts the buffer with the key hash (16 or 24 bytes, from ComputeHash) and returns
        /// the UTF-8 text. keyLength and useMD5 tell how the hash was made from the key text;
        /// the hash itself is all the cipher needs.
        /// </summary>
        public static string TripleDESDecrypt(byte[] hash, byte[] buffer, int keyLength, bool useMD5)
        {
            using (TripleDES tripleDes = TripleDES.Create())
            {
                tripleDes.Mode = CipherMode.ECB;
                tripleDes.Padding = PaddingMode.PKCS7;
                tripleDes.Key = hash;
                using (ICryptoTransform decryptor = tripleDes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(AESSymmetricEncryption.Transform(decryptor, buffer));
                }
            }
        }
    }
}
