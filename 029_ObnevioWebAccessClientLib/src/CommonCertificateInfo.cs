/*
 * Carries certificate details such as key size, subject, issuer, algorithm and thumbprint as
 * settable values.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using System;

    public class CommonCertificateInfo
    {
        public int KeySize { get; set; }

        public string Subject { get; set; } = string.Empty;

        public string IssuedBy { get; set; } = string.Empty;

        /// <summary>
        /// Both dates start at DateTime.MinValue rather than the current time.
        /// </summary>
        public DateTime IssuedOn { get; set; } = DateTime.MinValue;

        public DateTime ExpirationOn { get; set; } = DateTime.MinValue;

        public string Algorithm { get; set; } = string.Empty;

        public string Thumbprint { get; set; } = string.Empty;
    }
}
