/*
 * Loads named keys from an XML key collection and checks a password against a key's encrypted
 * blobs. CryptoKeyManager finds an lfkeycollection element, skips a collection that has no version
 * or a version above VERSION, and adds a CryptoKey for each named cryptokey or cert element.
 * CryptoKey reads hex-encoded keys and algorithm ids from attributes. Decrypt derives an AES key
 * from the password and each blob's salt, decrypts the blob, and compares an MD5 hash of the
 * payload with its leading bytes.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class CryptoKeyManager : Dictionary<String, CryptoKey>
    {
        public const int VERSION = 1;    // this schema version

        public CryptoKeyManager()
            : base()
        { }

        protected CryptoKeyManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public void Load(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // If no lfkeycollection element follows, nothing is added; a version that is not an
            // integer throws FormatException from XmlConvert.
            if (!reader.ReadToFollowing("lfkeycollection"))
                return;

            String strVersion = reader.GetAttribute("version");

            if (strVersion == null || XmlConvert.ToInt32(strVersion) > VERSION)
                return;

            // Reading continues to the end of the input, not to the collection's end tag. The
            // CryptoKey constructor moves the reader past each cryptokey element's children. A
            // repeated name makes Dictionary.Add throw ArgumentException.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "cryptokey" || reader.LocalName == "cert")
                    {
                        String strKeyName = reader.GetAttribute("name");

                        if (strKeyName != null)
                            Add(strKeyName, new CryptoKey(reader));
                    }
                }
            }
        }

        public void Load(Stream stream)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (stream == null)
                throw new ArgumentNullException("stream");

            using (XmlReader reader = XmlUtil.GetStdReader(stream))
            {
                Load(reader);
            }
        }

        public void Load(Byte[] data, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Only the first count bytes of data are read, through a read-only stream.
            Load(new MemoryStream(data, 0, count, false));
        }

    }

    [Serializable]
    public class CryptoKey
    {
        public const int CALG_AES_128 = 0x660E;
        public const int CALG_AES_192 = 0x660F;
        public const int CALG_AES_256 = 0x6610;

        /// <summary>
        /// One encrypted copy of the key: the ciphertext, the salt used for key derivation, and the
        /// hash and cipher ids that select the derivation and the key size.
        /// </summary>
        [Serializable]
        private struct KeyBlob
        {
            public Byte[] Key { get; set; }
            public Byte[] Salt { get; set; }
            public int HashAlgId { get; set; }
            public int EncryptAlgId { get; set; }
        }

        private List<KeyBlob> blobs = new List<KeyBlob>(8);

        public String Name { get; private set; }

        public int HashAlgorithm { get; private set; }

        public int EncryptionAlgorithm { get; private set; }

        public Byte[] Key { get; private set; }

        /// <summary>
        /// Expects the reader to be on a cert or cryptokey start tag. A cert leaves every property
        /// at its default. For a cryptokey, missing algorithm ids become 0 and a missing or
        /// malformed key becomes an empty array. Unless the element is self-closing, blob children
        /// are read until the cryptokey end tag.
        /// </summary>
        public CryptoKey(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.LocalName == "cert")
            {
                return;
            }
            else if (reader.LocalName == "cryptokey")
            {
                HashAlgorithm = XmlConvert.ToInt32(reader.GetAttribute("hashalg") ?? "0");
                EncryptionAlgorithm = XmlConvert.ToInt32(reader.GetAttribute("encryptalg") ?? "0");

                Key = DecodeHexString(reader.GetAttribute("key"));

                if (reader.IsEmptyElement)
                    return;
            }
            else
                return;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "cryptokey")
                    break;
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "blob")
                    {
                        blobs.Add(new KeyBlob()
                         {
                             EncryptAlgId = XmlConvert.ToInt32(reader.GetAttribute("encryptalg") ?? "0"),
                             HashAlgId = XmlConvert.ToInt32(reader.GetAttribute("hashalg") ?? "0"),
                             Key = DecodeHexString(reader.GetAttribute("key")),
                             Salt = DecodeHexString(reader.GetAttribute("salt"))
                         });
                    }
                }
            }
        }

        /// <summary>
        /// Tries blobs in order and skips any whose cipher id is not one of the three AES
        /// constants. The first AES blob that decrypts without a CryptographicException decides the
        /// result; a blob that throws moves on to the next one. With no AES blob, or none that
        /// decrypts without throwing, the result is false.
        /// </summary>
        public bool Decrypt(String password)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            byte[] keyIn = System.Text.Encoding.UTF8.GetBytes(password); 

            foreach (KeyBlob blob in blobs)
            {
                try
                {
                    if (blob.EncryptAlgId != CALG_AES_128 &&
                        blob.EncryptAlgId != CALG_AES_192 &&
                        blob.EncryptAlgId != CALG_AES_256)
                    {
                        continue;
                    }

                    AESPasswordDeriveBytes keyDerive = new AESPasswordDeriveBytes(keyIn, blob.Salt);
                    Byte[] key2 = keyDerive.CryptDeriveKey(blob.HashAlgId, GetAlgorithmKeySize(blob.EncryptAlgId));

                    Aes aesAlg = new AesCryptoServiceProvider() { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 };
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(key2, new Byte[16]);
                    CryptoStream decryptStream = new CryptoStream(new MemoryStream(blob.Key), decryptor, CryptoStreamMode.Read);

                    byte[] decTemp = new byte[blob.Key.Length];
                    int iRead = decryptStream.Read(decTemp, 0, decTemp.Length);

                    using (HashHelper hashHelper = new HashHelper())
                    {
                        hashHelper.Initialize("MD5");

                        // The payload starts after the first 16 decrypted bytes, which are
                        // compared with its MD5 hash. For example, with 48 bytes read, bytes 16 to
                        // 47 are hashed and the 16-byte hash is checked against bytes 0 to 15.
                        MemoryStream keyStream = new MemoryStream(decTemp, 16, iRead - 16);
                        byte[] hash = hashHelper.HashStream(keyStream);

                        // Differences are ORed together rather than returned at the first
                        // mismatch, so every hash byte is compared.
                        Byte zero = 0;

                        for (int i = 0; i < hash.Length; ++i)
                        {
                            zero |= (Byte)(hash[i] ^ decTemp[i]);
                        }

                        return zero == 0;
                    }
                }
                catch (CryptographicException)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Maps each AES id to its key length in bytes: 16, 24 or 32. Any other id throws
        /// NotSupportedException.
        /// </summary>
        private static int GetAlgorithmKeySize(int algId)
        {
            if (algId == CALG_AES_128)
                return 16;
            else if (algId == CALG_AES_192)
                return 24;
            else if (algId == CALG_AES_256)
                return 32;
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Parses a hex string that starts with 0x; a null string, an odd length or a missing
        /// prefix gives an empty array. For example, 0x0AFF has length 6, which gives 6/2-1 = 2
        /// bytes: 0x0A and 0xFF. A non-hex digit makes Convert.ToByte throw FormatException.
        /// </summary>
        private static Byte[] DecodeHexString(String rawKey)
        {
            if (rawKey == null || rawKey.Length % 2 != 0 || !rawKey.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return new Byte[0];

            Byte[] key = new Byte[rawKey.Length / 2 - 1];

            for (int i = 0, start = 2; i < key.Length; i++, start += 2)
            {
                key[i] = Convert.ToByte(rawKey.Substring(start, 2), 16);
            }

            return key;
        }

    }
}
