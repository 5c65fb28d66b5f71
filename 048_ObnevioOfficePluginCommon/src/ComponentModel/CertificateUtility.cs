using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml;
using Obnevio.OfficePlugin.Resource.Properties;


namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Provides utility functions related to X509 certificates.
    /// </summary>
    public static class CertificateUtility
    {
        #region private methods 

        /// <summary>
        /// Sign the given data with the given X509 certificate
        /// </summary>
        /// <param name="data">data to sign</param>
        /// <param name="cert">An X509 certificate that the data is signed with</param>
        /// <returns>Signed data</returns>
        private static byte[] SignManifestWithCertificate(byte[] data, X509Certificate2 cert)
        {
            // The private key's type picks the signer. A key that is neither an RSA nor a DSA
            // provider leaves signedData null, and null is returned.
            RSACryptoServiceProvider rsa = null;
            byte[] signedData = null;
            DSACryptoServiceProvider dsa = null;

            if (cert.PrivateKey is RSACryptoServiceProvider)
            {
                rsa = cert.PrivateKey as RSACryptoServiceProvider;
                using (SHA1CryptoServiceProvider SHA = new SHA1CryptoServiceProvider())
                {
                    // SignHash takes a precomputed digest plus the OID of the hash algorithm, so
                    // the digest and the OID must both name SHA-1.
                    byte[] digestBytes = SHA.ComputeHash(data);
                    signedData = rsa.SignHash(digestBytes, CryptoConfig.MapNameToOID("SHA1"));
                }
            }
            if (cert.PrivateKey is DSACryptoServiceProvider)
            {
                dsa = cert.PrivateKey as DSACryptoServiceProvider;
                using (SHA1CryptoServiceProvider SHA = new SHA1CryptoServiceProvider())
                {
                    byte[] digestBytes = SHA.ComputeHash(data);
                    signedData = dsa.SignHash(digestBytes, CryptoConfig.MapNameToOID("SHA1"));
                }
            }
            return signedData;
        }

        /// <summary>
        /// Finds an X509 certificate by the given certificate thumbprint
        /// </summary>
        /// <param name="thumbprint">an X509 certificate thumbprint</param>
        /// <returns>A X509Certificate2 object that has the given thumbprint </returns>
        private static X509Certificate2 GetX509CertificateByThumbprint(string thumbprint)
        {
            X509Certificate2 retVal = null;
            // Only the current user's personal store is searched, which is the default store name
            // for this constructor.
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            // Passing false for validOnly returns matching certificates even when they fail chain
            // validation.
            X509Certificate2Collection col = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
            // Zero matches and several matches both give null rather than picking one.
            if (col.Count == 1)
                retVal = col[0];   
            return retVal;
        }

        /// <summary>
        /// Tests to see that the content of an array is indeed a LF manifest
        /// </summary>
        /// <param name="data">data to test</param>
        /// <returns>true if data is a LF manifest</returns>
        private static bool IsDataLFManifest(byte[] data)
        {
            bool retVal = false;
            try
            {
                // Any decoding or XML parse failure is caught below and reported as "not a
                // manifest" instead of throwing.
                string dataStr = Encoding.UTF8.GetString(data);
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(dataStr);
                XmlNodeList nodesDocumentManifest = xDoc.SelectNodes("/DocumentManifest");
                XmlNodeList nodesElecDoc = xDoc.SelectNodes("/DocumentManifest/ElecDoc");
                int numberDocumentManifest = nodesDocumentManifest.Count;
                int numberElecDoc = nodesElecDoc.Count;
                
                // Requires the root element to be DocumentManifest with at least one ElecDoc
                // directly under it.
                if (numberDocumentManifest == 1 && numberElecDoc >= 1)
                    retVal = true;
            }
            catch (Exception)
            {}
            return retVal;
        }

        #endregion

        /// <summary>
        /// Gets X509 certificate in binary by a repository-supported thumbprint.
        /// </summary>
        /// <param name="thumbprint">A certificate thumbprint</param>
        /// <returns>X509 certificate content in binary format</returns>
        public static byte[] GetPublicCertificateByThumbprint(string thumbprint)
        {
            // Exporting as X509ContentType.Cert keeps only the public certificate. The re-created
            // certificate is checked so the returned bytes never carry a private key.
            byte[] certData = GetX509CertificateByThumbprint(thumbprint).Export(X509ContentType.Cert);
            X509Certificate2 cert = new X509Certificate2(certData);

            if (cert.HasPrivateKey)
                throw new Exception(Resources.UNABLE_TO_GENERATE_PUBLIC_CERT);
            return certData;
        }

        /// <summary>
        /// Generates a signed data array from a Doc Manifest and a thumbprint.  The signed data array can be used as an 
        /// element of the WebAPI.Document.Manifest object.
        /// </summary>
        /// <param name="thumbprint">An X509 certificate thumbprint</param>
        /// <param name="manifestData">The data of a LF document manifest</param>
        /// <param name="imData">The data of an image file that can be used as an electronic signature</param>
        /// <param name="commentString">A comment for the signature</param>
        /// <returns>Signed data that can be used as an element of WebAPI.Document.Manifest object</returns>
        public static byte[] SignManifestByCert(string thumbprint, byte[] manifestData, byte[] imData, string commentString)
        {
            // Input is checked before any buffer work, so an empty payload and a non-manifest
            // payload each fail with their own message.
            if (manifestData == null || manifestData.Length == 0)
                throw new NotSupportedException(Resources.ERROR_EMPTY_DOC_MANIFEST);
            if (!IsDataLFManifest(manifestData))
                throw new NotSupportedException(Resources.ERROR_NOT_DOC_MANIFEST);

            // The comment is encoded as UTF-16, two bytes per character. A null or empty comment
            // adds no bytes.
            byte[] commentBytes = string.IsNullOrEmpty(commentString) ? null : Encoding.Unicode.GetBytes(commentString);

            // The signed bytes are the manifest, then the image, then the comment, with no
            // separators or lengths between them. Example: a 100-byte manifest, a 20-byte image
            // and the comment "ok" (4 bytes) give 124 bytes, with the comment at offset 120.
            // Changing the order changes the signed bytes.
            byte[] fullData = new byte[manifestData.Length
                + (imData == null ? 0 : imData.Length)
                + (commentBytes == null ? 0 : commentBytes.Length)];
            //append the manifest file into fulldata
            Buffer.BlockCopy(manifestData, 0, fullData, 0, manifestData.Length);
            //append imdata to fulldata if it's not null
            if (imData != null && imData.Length > 0)
            {
                Buffer.BlockCopy(imData, 0, fullData, manifestData.Length, imData.Length);
            }

            if (commentBytes != null && commentBytes.Length > 0)
            {
                // The offset skips the manifest and the image; a null image counts as zero length.
                Buffer.BlockCopy(commentBytes, 0, fullData, manifestData.Length + (imData == null ? 0 : imData.Length), commentBytes.Length);
            }

            X509Certificate2 cert = GetX509CertificateByThumbprint(thumbprint);
            return SignManifestWithCertificate(fullData, cert);
        }
    }
}
