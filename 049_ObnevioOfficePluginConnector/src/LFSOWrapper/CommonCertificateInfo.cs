using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits data model for certificate
    /// </summary>
    public class CommonCertificateInfo
    {
        #region field

        private string subject = string.Empty;
        private string issuedBy = string.Empty;
        /// <summary>
        /// DateTime.MinValue marks a date that has not been set.
        /// </summary>
        private DateTime issuedOn = DateTime.MinValue;
        private DateTime expiration = DateTime.MinValue;
        /// <summary>
        /// Backs Algorithm; the field name is spelled as it stands and is used only by that
        /// property.
        /// </summary>
        private string alogrithm = string.Empty;
        /// <summary>
        /// Stays 0 until assigned, so 0 means the key size is not known.
        /// </summary>
        private int keySize;
        /// <summary>
        /// Starts empty rather than null; setters take any value, null included.
        /// </summary>
        private string thumbprint = string.Empty;

        #endregion

        #region Property
        /// <summary>
        /// the certificate subject
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        /// <summary>
        /// the certificate issuer
        /// </summary>
        public String IssuedBy
        {
            get { return issuedBy; }
            set { issuedBy = value; }
        }
        /// <summary>
        /// the certificate issued date value
        /// </summary>
        public DateTime IssuedOn
        {
            get { return issuedOn; }
            set { issuedOn = value; }
        }

        /// <summary>
        /// the certificate expiration date value
        /// </summary>
        public DateTime ExpirationOn
        {
            get { return expiration; }
            set { expiration = value; }
        }

        /// <summary>
        /// the certificate algorithm
        /// </summary>
        public string Algorithm
        {

            get { return alogrithm; }
            set { alogrithm = value; }
        }

        /// <summary>
        /// the keysize
        /// </summary>
        public int KeySize
        {
            get { return keySize; }
            set { keySize = value; }
        }

        /// <summary>
        /// the thumbprint
        /// </summary>
        public string Thumbprint
        {
            get { return thumbprint; }
            set { thumbprint = value; }
        }

        #endregion
    }
}
