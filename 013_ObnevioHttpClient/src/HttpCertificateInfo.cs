namespace Obnevio.HttpClient
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;


    /// <summary>
    /// Contains information about the Secure Sockets Layer (SSL) certificate for an HTTPS connection
    /// </summary>
    [Serializable]
    public class HttpCertificateInfo
    {
        /// <summary>
        /// Thumbprint is the SHA-1 of the encoded bytes, always 40 lowercase hex characters. A null
        /// array makes ComputeHash throw.
        /// </summary>
        internal HttpCertificateInfo(byte[] certEncoded)
        {
            // The caller's array is stored as passed, so later changes to it show through
            // RawCertificateData.
            this.RawCertificateData = certEncoded;

            using (var sha = new SHA1CryptoServiceProvider())
            {
                byte[] hash = sha.ComputeHash(certEncoded);
                // Each hash byte yields exactly two characters.
                var hexBuilder = new char[hash.Length * 2];

                for (int i = 0; i < hash.Length; i++)
                {
                    // High nibble first, so byte 0xA3 becomes "a3"; the string holds two
                    // characters per hash byte.
                    int temp = hash[i] >> 4;
                    // Branch-free nibble to hex: for temp 0-9, (temp - 10) >> 31 is -1, so the
                    // mask adds -39 and 87 + temp - 39 gives '0'-'9'; for 10-15 the mask is 0 and
                    // 87 + temp gives 'a'-'f'. Output is therefore lowercase.
                    hexBuilder[i * 2] = (char)(87 + temp + (((temp - 10) >> 31) & -39));
                    temp = hash[i] & 0xf;
                    hexBuilder[i * 2 + 1] = (char)(87 + temp + (((temp - 10) >> 31) & -39));
                }

                this.Thumbprint = new string(hexBuilder);
            }
        }

        /// <summary>
        /// Gets the date the selected certificate becomes valid.
        /// </summary>
        public DateTime ValidFrom { get; internal set; }

        /// <summary>
        /// Gets the date after which the certificate is no longer valid.
        /// </summary>
        public DateTime Expiry { get; internal set; }

        /// <summary>
        /// Gets the subject name on the certificate.
        /// </summary>
        public string Subject { get; internal set; }

        /// <summary>
        /// Gets the issuer name on the certificate.
        /// </summary>
        public string Issuer { get; internal set; }

        /// <summary>
        /// Gets the security protocol used to authenticate the connection.
        /// </summary>
        public string ProtocolName { get; internal set; }

        /// <summary>
        /// Gets the name of the signature encryption algorithm.
        /// </summary>
        public string SignatureAlgorithmName { get; internal set; }

        /// <summary>
        /// Gets the name of the encryption algorithm.
        /// </summary>
        public string EncryptionAlgorithmName { get; internal set; }

        /// <summary>
        /// Gets the strength of the encryption algorithm used to encrypt messages between the client and the server.
        /// </summary>
        public int KeySize { get; internal set; }

        /// <summary>
        /// Gets the raw certificate data.
        /// </summary>
        public Byte[] RawCertificateData { get; internal set; }

        /// <summary>
        /// Gets security certificate thumbprint.
        /// </summary>
        public String Thumbprint { get; internal set; }
    }
}
