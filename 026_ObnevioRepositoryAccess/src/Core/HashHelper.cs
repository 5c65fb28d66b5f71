using System;
using System.IO;
using System.Security.Cryptography;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A hash algorithm chosen by its CryptoAPI algorithm ID (CALG_MD5 0x8003, CALG_SHA1 0x8004,
    /// CALG_SHA_256 0x800C, CALG_SHA_384 0x800D, CALG_SHA_512 0x800E), by name ("MD5", "SHA1",
    /// "SHA256", ...) or by XML-DSig digest method URI.
    /// </summary>
    internal sealed class HashHelper : IDisposable
    {
        /// <summary>
        /// Null until Initialize; Dispose sets it back to null.
        /// </summary>
        private HashAlgorithm algorithm;

        public void Initialize(int algorithmId)
        {
            switch (algorithmId)
            {
                case 0x8003: Set(System.Security.Cryptography.MD5.Create()); break;
                case 0x8004: Set(SHA1.Create()); break;
                case 0x800C: Set(SHA256.Create()); break;
                case 0x800D: Set(SHA384.Create()); break;
                case 0x800E: Set(SHA512.Create()); break;
                default: throw new NotSupportedException("Hash algorithm 0x" + algorithmId.ToString("X") + " is not supported.");
            }
        }

        public void Initialize(string name)
        {
            // An empty name throws ArgumentNullException too.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            string key = name;
            // For a digest method URI, only the text after the last '#' is matched.
            int hash = name.LastIndexOf('#');
            if (hash >= 0)
                key = name.Substring(hash + 1);
            // Dashes are dropped and case is ignored, so "sha-256", "SHA256" and "sha256" all
            // select SHA-256.
            switch (key.Replace("-", string.Empty).ToUpperInvariant())
            {
                case "MD5": Set(System.Security.Cryptography.MD5.Create()); break;
                case "SHA1": Set(SHA1.Create()); break;
                case "SHA256": Set(SHA256.Create()); break;
                case "SHA384": Set(SHA384.Create()); break;
                case "SHA512": Set(SHA512.Create()); break;
                default: throw new NotSupportedException("Hash algorithm " + name + " is not supported.");
            }
        }

        /// <summary>
        /// The previous algorithm is disposed, so Initialize may be called again on the same
        /// helper.
        /// </summary>
        private void Set(HashAlgorithm newAlgorithm)
        {
            if (algorithm != null)
                algorithm.Dispose();
            algorithm = newAlgorithm;
        }

        private HashAlgorithm Algorithm
        {
            get
            {
                // Hashing before Initialize or after Dispose throws here.
                if (algorithm == null)
                    throw new InvalidOperationException("The hash algorithm is not initialized.");
                return algorithm;
            }
        }

        public byte[] HashStream(Stream stream)
        {
            return Algorithm.ComputeHash(stream);
        }

        public byte[] ComputeHash(byte[] data)
        {
            return Algorithm.ComputeHash(data);
        }

        public void Dispose()
        {
            Set(null);
        }
    }
}
