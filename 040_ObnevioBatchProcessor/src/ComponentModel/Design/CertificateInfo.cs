using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Obnevio.BatchProcessor.ComponentModel;


namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// All of the relevant information about a certificate
    /// </summary>
    public class CertificateInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="certificate">The certificate to describe.</param>
        public CertificateInfo(X509Certificate2 certificate)
        {
            this.IssuedOn = certificate.NotBefore;
            this.ExpiresOn = certificate.NotAfter;
            this.Thumbprint = certificate.Thumbprint;
            this.IssuedToName = CertificateInfo.GetCN(certificate.Subject);
            this.IssuedByName = CertificateInfo.GetCN(certificate.Issuer);

            // Reading the keys can throw, for example when the private key is not accessible; the
            // exception is swallowed, leaving ProtocolName null and KeySize 0.
            try
            {
                if (certificate.PublicKey != null)
                {
                    this.ProtocolName = CertificateInfo.GetCertificateProtocol(certificate.PublicKey);
                }
                // The private key's size is preferred; the public key is used only when there is
                // no private key.
                if (certificate.PrivateKey != null)
                {
                    this.KeySize = certificate.PrivateKey.KeySize;
                }
                else if (certificate.PublicKey != null)
                {
                    this.KeySize = certificate.PublicKey.Key.KeySize;
                }
            }
            catch (Exception)
            { }

            this.FriendyName = certificate.FriendlyName;
            this.IssuedToSubject = certificate.Subject;
            this.IssuedByOrganization = CertificateInfo.GetCN(certificate.Issuer);
        }
        /// <summary>
        /// is certificate present
        /// </summary>
        /// <returns>True if the certificate is in the current user's store.</returns>
        public bool IsCertificatePresent()
        {
            string key = this.Thumbprint;

            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            // validOnly false also counts expired or untrusted certificates.
            return (store.Certificates.Find(X509FindType.FindByThumbprint, key, false).Count > 0);
        }

        /// <summary>
        /// Was Certificate Valid?
        /// </summary>
        /// <returns>True if a valid certificate is in the current user's store.</returns>
        public bool IsCertificateValid()
        {
            string key = this.Thumbprint;

            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            // validOnly true counts only certificates that pass chain validation.
            return (store.Certificates.Find(X509FindType.FindByThumbprint, key, true).Count > 0);
        }

        /// <summary>
        /// Gets Certificate Info
        /// </summary>
        /// <param name="properties">The signature properties naming the certificate.</param>
        /// <returns>The certificate information, or null if no current valid certificate was found.</returns>
        public static CertificateInfo GetCertificateInfo(DigitalSignatureProperties properties)
        {
            CertificateInfo returnCertificateInfo = null;

            // A null or empty key returns null without opening the store; a null properties object
            // throws.
            if (!String.IsNullOrEmpty(properties.CertificateKey))
            {
                X509Store store = new X509Store(StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);

                DateTime now = DateTime.Now;
                X509Certificate2Collection collection =
                    store.Certificates.Find(X509FindType.FindByThumbprint, properties.CertificateKey, true);

                // Every match is checked and the last one decides: a match outside its
                // NotBefore..NotAfter window resets the result to null. Dates are compared in
                // local time, as NotBefore and NotAfter are.
                foreach (X509Certificate2 currentCert in collection)
                {
                    returnCertificateInfo = new CertificateInfo(currentCert);
                    if (returnCertificateInfo.ExpiresOn < now
                      || returnCertificateInfo.IssuedOn > now)
                    {
                        returnCertificateInfo = null;
                    }
                }
            }
            return returnCertificateInfo;
        }



        /// <summary>
        /// Gets Certificate Protocol
        /// </summary>
        /// <param name="pubKey">The public key of the certificate.</param>
        /// <returns>The name of the key algorithm.</returns>
        private static string GetCertificateProtocol(PublicKey pubKey)
        {
            string returnString = "";
            // A missing OID or friendly name becomes an empty string, so the Contains checks never
            // see null.
            string oid = pubKey.Oid != null ? pubKey.Oid.FriendlyName : "";
            if (oid == null) { oid = ""; }

            if (oid.Contains("RSA")) { returnString = "RSA"; }
            else if (oid.Contains("DSA")) { returnString = "DSA"; }
            else if (oid.Contains("ECC") || oid.Contains("ECDSA")) { returnString = "ECDSA"; }
            else { returnString = oid; }

            return returnString;
        }

        /// <summary>
        /// Gets CN
        /// </summary>
        /// <param name="inString">The distinguished name.</param>
        /// <returns>The common name, or the whole string if there is none.</returns>
        private static string GetCN(String inString)
        {
            // Lazy match up to the first ", ": "CN=Test Signer, O=Example" gives "Test Signer".
            Regex matchNameCN = new Regex(@"CN=(.*?), ");
            string returnString = "";

            Match m = matchNameCN.Match(inString);
            if (m.Success)
            {
                returnString = m.Groups[1].Value;
            }
            else
            {
                // Used when CN is last with no ", " after it: "O=Example, CN=Test" gives "Test".
                Regex matchNameCNEnd = new Regex(@"CN=(.*?)$");
                Match mend = matchNameCNEnd.Match(inString);

                if (mend.Success)
                {
                    returnString = mend.Groups[1].Value;
                }
                else
                {
                    // With no CN at all, the whole distinguished name is returned.
                    returnString = inString;
                }
            }

            return returnString;
        }

        /// <summary>
        /// Gets Dot Net Certificate
        /// </summary>
        /// <returns>The certificate, or null if it is not found exactly once.</returns>
        public X509Certificate2 GetX509Certificate()
        {
            X509Certificate2 returnCert = null;

            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            X509Certificate2Collection collection =
                store.Certificates.Find(X509FindType.FindByThumbprint, this.Thumbprint, false);

            // Returns null when the thumbprint matches no certificate or more than one.
            if (collection.Count == 1)
            {
                returnCert = collection[0];
            }
            return returnCert;
        }

        #region Properties
        /// <summary>
        /// ThumbPrint
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// Issued to name
        /// </summary>
        public string IssuedToName { get; set; }

        /// <summary>
        /// Issued by name
        /// </summary>
        public string IssuedByName { get; set; }

        /// <summary>
        /// Issued on date
        /// </summary>
        public DateTime IssuedOn { get; set; }

        /// <summary>
        /// Expirey Date
        /// </summary>
        public DateTime ExpiresOn { get; set; }

        /// <summary>
        /// Protocol Name
        /// </summary>
        public string ProtocolName { get; set; }

        /// <summary>
        /// Friendly Name
        /// </summary>
        public string FriendyName { get; set; }

        /// <summary>
        /// Key Size
        /// </summary>
        public int KeySize { get; set; }

        /// <summary>
        /// Issued To Org
        /// </summary>
        public string IssuedToOrganization { get; set; }

        /// <summary>
        /// Issued to Subject
        /// </summary>
        public string IssuedToSubject { get; set; }

        /// <summary>
        /// Issued by Org
        /// </summary>
        public string IssuedByOrganization { get; set; }
        #endregion
    }
}
