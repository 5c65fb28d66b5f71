// The part of LFSOConnector that reads form-logic lists and checks document signatures, for the
// callers in LFSOConnector.TemplatesLocksAndExport.cs and LFSOConnector.VersionsAndSignatures.cs.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Data;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal partial class LFSOConnector
    {
        /// <summary>The values a form-logic rule lists for the given field values (its query's first column).</summary>
        private IEnumerable<string> GetFormFieldList(IFormLogicRuleInfo ruleInfo, FieldValueCollection fieldValues)
        {
            List<string> values = new List<string>();
            using (ILfDataReader reader = ruleInfo.GetDataReader(fieldValues))
            {
                while (reader.Read())
                {
                    object value = reader.IsDBNull(0) ? null : reader.GetValue(0);
                    if (value != null)
                        values.Add(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
                }
            }
            return values;
        }

        /// <summary>Same as the two-argument form; fieldName names the field the list is for.</summary>
        private IEnumerable<string> GetFormFieldList(IFormLogicRuleInfo ruleInfo, FieldValueCollection fieldValues, string fieldName)
        {
            return GetFormFieldList(ruleInfo, fieldValues);
        }

        /// <summary>
        /// Checks a signature: with checkTamper, that it signs the manifest of the document as it is
        /// (the latest version with compareToLatestVersion, else the version signed); with
        /// checkCertificate, that its certificate chain is trusted and in date.
        /// </summary>
        private CommonVerificationStatus VerifySignature(LfCertificateStore certStore, DocumentSignatureInfo signature, bool compareToLatestVersion, bool checkTamper, bool checkCertificate)
        {
            X509Certificate2 certificate = signature.Certificate;
            if (certificate == null)
            {
                LfX509Certificate stored = certStore.GetCertificate(signature.SigningCertificateThumbprint);
                certificate = stored == null ? null : stored.Certificate;
            }
            if (certificate == null)
                return CommonVerificationStatus.UnTrustedSignature;

            if (checkTamper)
            {
                DocumentSignatureInfo[] targets = signature.TargetSignatures;
                byte[] manifest = compareToLatestVersion || signature.Version <= 0
                    ? DocumentSignature.GetManifest(signature.EntryId, targets, this.lfdb)
                    : DocumentSignature.GetManifest(signature.EntryId, signature.Version, targets, this.lfdb);
                RSA key = certificate.GetRSAPublicKey();
                if (key == null || signature.Value == null
                    || !key.VerifyData(manifest, signature.Value, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                    return CommonVerificationStatus.InvalidSignature;
            }

            if (checkCertificate)
            {
                using (X509Chain chain = new X509Chain())
                {
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    if (!chain.Build(certificate))
                        return CommonVerificationStatus.UnTrustedCertifcateChain;
                }
            }
            return CommonVerificationStatus.ValidSignature;
        }

        /// <summary>Adds the signing certificate (its public part) to the repository's certificate store; null when it cannot be read.</summary>
        private X509Certificate2 AddCertificateToLFCertStore(byte[] publicCert)
        {
            if (publicCert == null || publicCert.Length == 0)
                return null;
            try
            {
                return new LfCertificateStore(this.lfdb).AddCertificate(new X509Certificate2(publicCert)).Certificate;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
