using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Signs a stored document's manifest with a certificate of the current user's store, found by
    /// its thumbprint: the manifest, the signature image and the comment are signed together.
    /// </summary>
    internal static class CertificateSigning
    {
        public static X509Certificate2 GetX509CertificateByThumbprint(string thumbprint)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint ?? string.Empty, false);
                if (found.Count == 0)
                    throw new CryptographicException("No certificate with thumbprint " + thumbprint + " is in the personal store.");
                return found[0];
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>The certificate's public part (DER), sent beside the signature.</summary>
        public static byte[] GetPublicCertificateByThumbprint(string thumbprint)
        {
            return GetX509CertificateByThumbprint(thumbprint).Export(X509ContentType.Cert);
        }

        /// <summary>
        /// Signs manifest + image + comment with the certificate's private key: SHA-256, or SHA-1
        /// when the server predates the key-type check (ignoreAdapterType); hashAlgorithm is set to
        /// the hash used.
        /// </summary>
        public static byte[] SignManifestByCertThumbprint(X509Certificate2 certificate, byte[] manifest, byte[] image, string comment, bool ignoreAdapterType, ref string hashAlgorithm)
        {
            byte[] data;
            using (MemoryStream all = new MemoryStream())
            {
                foreach (byte[] part in new[] { manifest, image, Encoding.UTF8.GetBytes(comment ?? string.Empty) })
                {
                    if (part != null)
                        all.Write(part, 0, part.Length);
                }
                data = all.ToArray();
            }
            HashAlgorithmName hash = ignoreAdapterType ? HashAlgorithmName.SHA1 : HashAlgorithmName.SHA256;
            hashAlgorithm = hash.Name;
            RSA rsa = certificate.GetRSAPrivateKey();
            if (rsa == null)
                throw new CryptographicException("The certificate has no RSA private key to sign with.");
            return rsa.SignData(data, hash, RSASignaturePadding.Pkcs1);
        }
    }
}
