/*
 * Lists and looks up certificates in the current user's personal store, keeping only those with a
 * private key. It copies each one's names, validity dates, algorithm, key size and thumbprint into
 * a plain object. LoadAll and Load build these objects the same way. The Get*Date methods then
 * format the stored dates through ObnevioCalendar.CurrentLfCalendar, and GetPublicKeySize handles
 * keys that PublicKey.Key cannot open.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Describes a certificate from the current user's personal store that has a private key. Dates
    /// are shown through ObnevioCalendar.CurrentLfCalendar, which must be set before any Get*Date
    /// method is called.
    /// </summary>
    public sealed class ObnevioCertificateDetails
    {
        /// <summary>
        /// Defaults are empty strings and DateTime.MinValue; an instance built with the
        /// parameterless constructor and not filled in formats those values.
        /// </summary>
        public string Subject {get; set;} = string.Empty;
        public string IssuedBy { get; set; } = string.Empty;
        public DateTime IssuedOn { get; set; } = DateTime.MinValue;
        public DateTime ExpirationOn { get; set; } = DateTime.MinValue;
        public string Algorithm { get; set; } = string.Empty;
        public string Thumbprint { get; set; } = string.Empty;

        public string GetExpirationDate()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateAsString(ExpirationOn);
        }

        public string GetIssueDate()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateAsString(IssuedOn);
        }

        public string GetExpirationDateTime()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(ExpirationOn);
        }

        public string GetIssueDateTime()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(IssuedOn);
        }

        /// <summary>
        /// Returns the stored size as digits; KeySize is set from GetPublicKeySize when loaded from
        /// the store and stays 0 otherwise.
        /// </summary>
        public string GetKeySizeAsString()
        {
            return this.KeySize.ToString();
        }

        public int KeySize { get; set; }

        /// <summary>The size of the certificate's public key, an elliptic-curve key's too.</summary>
        public static int GetPublicKeySize(X509Certificate2 cert)
        {
            try
            {
                return cert.PublicKey.Key.KeySize;
            }
            catch (NotSupportedException)
            {
                // An elliptic-curve key, which PublicKey.Key cannot open, is read through ECDsa.
                using (ECDsa ecdsa = cert.GetECDsaPublicKey())
                {
                    return ecdsa.KeySize;
                }
            }
        }

        public static List<ObnevioCertificateDetails> LoadAll()
        {
            List<ObnevioCertificateDetails> result = new List<ObnevioCertificateDetails> ();

            // StoreName.My without a location opens the current user's store; ReadOnly is enough
            // because nothing is added or removed.
            X509Store x509Store = new X509Store(StoreName.My);
            x509Store.Open(OpenFlags.ReadOnly);
            X509Certificate2Enumerator enumerator = x509Store.Certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 cert = enumerator.Current;
                // Certificates without a private key are skipped, so the list can be empty even
                // when the store is not.
                if(cert.HasPrivateKey)
                {
                    // Issuer and subject use the simple name form; the thumbprint is lowercased,
                    // which Load's case-insensitive comparison tolerates on input.
                    result.Add(new ObnevioCertificateDetails()
                    {
                        Algorithm = cert.PublicKey.Oid.FriendlyName,
                        ExpirationOn = cert.NotAfter,
                        IssuedBy = cert.GetNameInfo(X509NameType.SimpleName, true),
                        IssuedOn = cert.NotBefore,
                        KeySize = GetPublicKeySize(cert),
                        Subject = cert.GetNameInfo(X509NameType.SimpleName, false),
                        Thumbprint = cert.Thumbprint.ToLowerInvariant(),
                    });
                }
            }
            x509Store.Close();

            return result;
        }

        public static ObnevioCertificateDetails Load(string thumbprint)
        {
            // Null or empty input returns null without opening the store.
            if (string.IsNullOrEmpty(thumbprint))
            {
                return null;
            }

            X509Store x509Store = new X509Store(StoreName.My);
            x509Store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certCol = x509Store.Certificates;
            ObnevioCertificateDetails result = null;
            X509Certificate2Enumerator enumerator = certCol.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 cert = enumerator.Current;
                // The thumbprint match ignores case, so "AB12" and "ab12" find the same
                // certificate; a certificate without a private key never matches even if its
                // thumbprint does.
                if (cert.HasPrivateKey && cert.Thumbprint.Equals(thumbprint, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = new ObnevioCertificateDetails()
                    {
                        Algorithm = cert.PublicKey.Oid.FriendlyName,
                        ExpirationOn = cert.NotAfter,
                        IssuedBy = cert.GetNameInfo(X509NameType.SimpleName, true),
                        IssuedOn = cert.NotBefore,
                        KeySize = GetPublicKeySize(cert),
                        Subject = cert.GetNameInfo(X509NameType.SimpleName, false),
                        Thumbprint = cert.Thumbprint.ToLowerInvariant(),
                    };
                    // The first match wins; if none matches, result stays null and null is
                    // returned.
                    break;
                }
            }
            x509Store.Close();

            return result;
        }
    }
}
