using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Obnevio.Configuration;

namespace Obnevio.Encryption
{
    /// <summary>
    /// This class contains methods for encrypting and decrypting strings.
    /// </summary>
    public class LfEncryptionProvider
    {
        /// <summary>
        /// Obnevio use this as an internal key for encrypting and decrypting.
        /// </summary>
        public const string AES_KEY = "{AES-KEY-PLACEHOLDER}";

        /// <summary>
        /// Combine two guids to calculate the produced obfuscated guid.
        /// </summary>
        /// <param name="guid1">antecedent</param>
        /// <param name="guid2">decedent</param>
        /// <returns>value of the guid</returns>
        public static string MungeTwoGuids(string guid1, string guid2)
        {
            byte[] result = new byte[16];

            byte[] guid1Bytes = Guid.Parse(guid1).ToByteArray();
            byte[] guid2Bytes = Guid.Parse(guid2).ToByteArray();

            for (int i = 0; i < 16; i++)
            {
                result[i] = (byte)(guid1Bytes[i] ^ guid2Bytes[i]);
            }

            return new Guid(result).ToString();
        }

        /// <summary>
        /// Obnevio uses this method to compute a hash for the given source MemoryStream. 
        /// </summary>
        /// <param name="stream">MemoryStream to compute.</param>
        /// <returns>Byte array of hashes.</returns>
        public static byte[] ComputeHash(MemoryStream stream)
        {
            byte[] output;

            if (!FIPSUtil.IsFipsEnabled)
            {
                using (var memoryCryptoProvider = new MD5CryptoServiceProvider())
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    output = memoryCryptoProvider.ComputeHash(stream);
                }

            }
            else
            {
                stream.Seek(0, SeekOrigin.Begin);
                byte[] destinationBytes = new byte[stream.Length];
                stream.Read(destinationBytes, 0, (int)stream.Length);
                return destinationBytes;
            }
            return output;
        }

        /// <summary>
        /// Obnevio uses this method to compute a hash for the given source string. 
        /// </summary>
        /// <param name="key">String to compute for hashing</param>
        /// <param name="useMD5">Whether to use MD5</param>
        /// <param name="isForDecryption">Whether or not the hash is for decryption</param>
        /// <returns>Byte array of hashes.</returns>
        /// <param name="useBase64Convert">Whether to use base64 converter</param>
        public static byte[] ComputeHash(string key, bool useMD5, bool isForDecryption = false, bool useBase64Convert = true)
        {
            byte[] hash = null;
            if (useMD5 && (isForDecryption || ! FIPSUtil.IsFipsEnabled))
            {
                try
                {
                    if (!FIPSUtil.FIPSWriteLockOccupied)
                    {
                        using (var fipsViolationOverride = FIPSUtil.OverrideForDecryptions())
                        {
                            using (var md5 = new MD5CryptoServiceProvider())
                            {
                                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                                md5.Clear();
                            }
                        }
                    }
                    else
                    {
                        using (var md5 = new MD5CryptoServiceProvider())
                        {
                            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                            md5.Clear();
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }
            else if (useBase64Convert)
            {
                try
                {
                    hash = Convert.FromBase64String(key);
                }
                catch (FormatException)
                {
                }
            }

            // if the key is not encoded in base 64, or base 64 in not use we take the string representation of the bytes of the string

            if (hash == null)
            {
                hash = Encoding.UTF8.GetBytes(key);
            }

            if (hash.Length < 16 || hash.Length > 24)
            {
                byte[] norm = hash.Length < 16 ? new byte[16] : new byte[24];
                for (int i = 0; i < norm.Length && i < hash.Length; i++)
                {
                    norm[i] = hash[i];
                }
                hash = norm;
            }

            return hash;
        }

        /// <summary>
        /// Encrypts string.
        /// </summary>
        /// <param name="stringToEncrypt">The string to encrypt.</param>
        /// <param name="key">Optional. If no key is specified, LfEncryptionProvider.AES_KEY will be used.</param>
        public static string Encrypt(string stringToEncrypt, string key = null)
        {
            if (stringToEncrypt == null)
            {
                stringToEncrypt = string.Empty;
            }
            key = string.IsNullOrEmpty(key) ? AES_KEY : key;
            var encryptionKey = AESSymmetricEncryption.GenerateEncryptionKey(key);

            var buffer = AESSymmetricEncryption.Encrypt(Encoding.UTF8.GetBytes(stringToEncrypt), encryptionKey, out var salt);

            return Convert.ToBase64String(buffer) + "-" + Convert.ToBase64String(salt);
        }

        /// <summary>
        /// Decrypts string.
        /// </summary>
        /// <param name="cipherString">A cipher string.</param>
        /// <param name="key">Optional. If no key is specified, LfEncryptionProvider.AES_KEY will be used.</param>
        /// <param name="retry">Whether or not to retry after a CryptographicException.</param>
        /// <param name="encryptionAlgorithm">Algorithm being used to decrypt the cipher string</param>
        /// <param name="useMD5">Used with TripleDES decryption to indicate whether to compute MD5 hash for the key. If no key is specified then has no functionality.</param>
        /// <param name="useBase64Convert">Used with TripleDES decryption to indicate whether to base64 convert the key. If no key is specified then has no functionality.</param>
        /// <returns>Decrypted string.</returns>
        public static string Decrypt(string cipherString, string key = null, bool retry = true, EncryptionAlgorithm encryptionAlgorithm = EncryptionAlgorithm.AES, bool useMD5 = false, bool useBase64Convert =  true)
        {
            if (encryptionAlgorithm == EncryptionAlgorithm.TripleDES)
            {
                return DecryptTripleDES(cipherString, useMD5, key, retry, useBase64Convert);
            }
            key = string.IsNullOrEmpty(key) ? AES_KEY : key;
            return DecryptAES(cipherString, key);
        }

        /// <summary>
        /// Decrypts string using TripleDES algorithm.
        /// </summary>
        /// <param name="cipherString">A cipher string.</param>
        /// <param name="key">Optional. If no key is specified, LfEncryptionProvider.AES_KEY will be used.</param>
        /// <param name="retry">Whether or not to retry after a CryptographicException.</param>
        /// <param name="useMD5">Used to indicate whether to compute MD5 hash for the key. If no key is specified then has no functionality.</param>
        /// <param name="useBase64Convert">Used to indicate whether to base64 convert the key. If no key is specified then has no functionality.</param>
        /// <returns>Decrypted string.</returns>
        private static string DecryptTripleDES(string cipherString, bool useMD5, string key, bool retry = true, bool useBase64Convert = true)
        {
            key = string.IsNullOrEmpty(key) ? AES_KEY : key;
            try
            {
                var hash = ComputeHash(key, useMD5, true, useBase64Convert);
                byte[] buffer = Convert.FromBase64String(cipherString);

                return TripleDESSymmetricEncryption.TripleDESDecrypt(hash, buffer, key.Length, useMD5);
            }
            catch (CryptographicException)
            {
                if (retry && useMD5)
                {
                    return DecryptTripleDES(cipherString, false, key, retry: false, useBase64Convert: true);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Decrypts string using AES algorithm.
        /// </summary>
        /// <param name="cipherString">A cipher string.</param>
        /// <param name="key">Optional. If no key is specified, LfEncryptionProvider.AES_KEY will be used.</param>
        /// <returns>Decrypted string.</returns>
        private static string DecryptAES(string cipherString, string key)
        {
            if (string.IsNullOrEmpty(cipherString))
            {
                return string.Empty;
            }

            var split = cipherString.Split(new[] { '-' });

            // When cipherString is provided in Obnevio specific format it splits into
            // cipherPiece1->encoded byte array and cipherPiece2->salt. If not, return the input.
            if (split.Length < 2)
            {
                return cipherString;
            }

            var bytesToDecrypt = Convert.FromBase64String(split[0]);
            var salt = Convert.FromBase64String(split[1]);

            var decryptionKey = AESSymmetricEncryption.GenerateEncryptionKey(key);

            var buffer = AESSymmetricEncryption.Decrypt(bytesToDecrypt, decryptionKey, salt);

            return Encoding.UTF8.GetString(buffer);
        }
    }
}
