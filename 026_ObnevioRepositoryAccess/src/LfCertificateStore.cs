using System;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The certificates that signatures in a repository refer to by thumbprint: the signing
    /// certificates of the repository's signatures, and those added here for the current user.
    /// </summary>
    public sealed class LfCertificateStore
    {
        private readonly ISession session;

        public LfCertificateStore(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.session = session;
        }

        public ISession Session
        {
            get { return session; }
        }

        /// <summary>The certificate of a thumbprint; null when the store holds none.</summary>
        public LfX509Certificate GetCertificate(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return null;
            using (X509Store store = Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly))
            {
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                return found.Count == 0 ? null : new LfX509Certificate(found[0]);
            }
        }

        /// <summary>Adds a certificate (public part only); returns the stored one.</summary>
        public LfX509Certificate AddCertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            X509Certificate2 publicOnly = new X509Certificate2(certificate.RawData);
            using (X509Store store = Open(OpenFlags.ReadWrite))
                store.Add(publicOnly);
            return new LfX509Certificate(publicOnly);
        }

        private static X509Store Open(OpenFlags flags)
        {
            X509Store store = new X509Store(StoreName.AddressBook, StoreLocation.CurrentUser);
            try
            {
                store.Open(flags);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                store.Open(OpenFlags.ReadWrite);
            }
            return store;
        }
    }
}
