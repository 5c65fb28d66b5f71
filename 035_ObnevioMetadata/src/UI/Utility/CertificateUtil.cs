/*
 * Reports whether the current user's personal certificate store holds a certificate with the given
 * thumbprint that has a private key, is within its validity dates, and builds a chain without
 * revocation checking. Any failed check returns false at once.
 */
namespace Obnevio.Metadata.UI.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;

    public static class CertificateUtil
    {
        /// <summary>
        /// Locate an certificate based on the supplied thumbprint.
        /// </summary>
        /// <param name="thumbprint">The certificate thumbprint.</param>
        /// <returns><c>true</c> if found the thumbprint and the certificate is valid; <c>false</c> otherwise.</returns>
        public static bool IsValidCertificate(string thumbprint)
        {
            X509Certificate2Collection collection = new X509Certificate2Collection();
            X509Store x509store = new X509Store(StoreName.My);
            // OpenExistingOnly opens the store only if it already exists rather than creating it.
            x509store.Open(OpenFlags.OpenExistingOnly);
            collection.AddRange(x509store.Certificates);
            x509store.Close();

            // With validOnly false, expired or untrusted matches are still returned and judged by
            // the checks below; only the first match is examined.
            X509Certificate2Collection foundCertificates = collection.Find(X509FindType.FindByThumbprint, thumbprint, false);
            if (foundCertificates.Count == 0)
            {
                return false;
            }

            if (!foundCertificates[0].HasPrivateKey)
            {
                return false;
            }

            // NotAfter and NotBefore are local times, so they are compared with DateTime.Now.
            if (foundCertificates[0].NotAfter < DateTime.Now)
            {
                return false;
            }

            if (foundCertificates[0].NotBefore > DateTime.Now)
            {
                return false;
            }

            X509ChainPolicy chainPolicy = new X509ChainPolicy();
            chainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;

            // Passing false builds the chain in the current user context.
            X509Chain chain = new X509Chain(false);
            chain.ChainPolicy = chainPolicy;

            if (!chain.Build(foundCertificates[0]))
            {
                return false;
            }

            return true;
        }
    }
}
