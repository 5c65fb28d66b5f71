/*
 * Derives a symmetric key from a password and a salt. The two are concatenated and hashed with the
 * algorithm chosen by `alghashId`. Two 64-byte pads, filled with 0x36 and 0x5c, are XORed with
 * that digest and each is hashed again. The key is taken from the inner digest first and then from
 * the outer one. Only `CryptDeriveKey` yields key material, because the `DeriveBytes` overrides
 * throw.
 */
using System.Security.Cryptography;
using System;
using System.IO;
using System.IO.Compression;

namespace Obnevio.RepositoryAccess
{
    internal class AESPasswordDeriveBytes : DeriveBytes
    {
        private byte[] pwd;
        private byte[] salt;

        public AESPasswordDeriveBytes(byte[] password, byte[] salt)
        {
            this.pwd = password;
            this.salt = salt;
        }

        public byte[] CryptDeriveKey(int alghashId, int keySize)
        {
            // The stream is sized to the combined length in advance; a null password or salt adds
            // nothing to it.
            int inputLen = 0;
            if (pwd != null)
                inputLen += pwd.Length;
            if (salt != null)
                inputLen += salt.Length;
            MemoryStream hashInput = new MemoryStream(inputLen);
            if (pwd != null)
                hashInput.Write(pwd, 0, pwd.Length);
            if (salt != null)
                hashInput.Write(salt, 0, salt.Length);
            // Writing leaves the position at the end, so the stream is rewound before hashing or
            // the digest would cover no bytes.
            hashInput.Seek(0, SeekOrigin.Begin);

            using (HashHelper hash = new HashHelper())
            {
                hash.Initialize(alghashId);
                byte[] hashOutput = hash.HashStream(hashInput);
                byte[] key = new byte[keySize];
                // Only the first digest-length bytes of each pad are XORed; the rest keep their
                // constant value.
                byte[] bufIpad = GetArrayWithValue(0x36, 64);
                byte[] bufOpad = GetArrayWithValue(0x5c, 64);

                for (int i = 0; i < hashOutput.Length; ++i)
                {
                    bufIpad[i] ^= hashOutput[i];
                    bufOpad[i] ^= hashOutput[i];
                }

                // The hash is reinitialised before each use so that each digest covers only its
                // own buffer.
                hash.Initialize(alghashId);
                hashInput = new MemoryStream(bufIpad);
                byte[] ipadHash = hash.HashStream(hashInput);

                hash.Initialize(alghashId);
                hashInput = new MemoryStream(bufOpad);
                byte[] opadHash = hash.HashStream(hashInput);

                // With a 20-byte digest and keySize 32, bytes 0–19 come from ipadHash and bytes
                // 20–31 from the first 12 bytes of opadHash. A keySize larger than both digests
                // together leaves the trailing bytes zero.
                Array.Copy(ipadHash, key, Math.Min(ipadHash.Length, key.Length));
                if (ipadHash.Length < key.Length)
                    Array.Copy(opadHash, 0, key, ipadHash.Length, Math.Min(key.Length - ipadHash.Length, opadHash.Length));
                return key;
            }
        }

        public override byte[] GetBytes(int cb)
        {
            throw new NotSupportedException();
        }

        public override void Reset()
        {
            throw new NotSupportedException();
        }

        private static byte[] GetArrayWithValue(byte b, int size)
        {
            byte[] array = new byte[size];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = b;
            }
            return array;
        }
    }
}
