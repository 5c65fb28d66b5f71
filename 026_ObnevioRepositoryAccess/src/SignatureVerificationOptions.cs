using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents digital signatures verification options. The options are used in <see cref="V2.Document.VerifyAllSignatures(SignatureVerificationOptions)"/>.
    /// </summary>
    [Serializable]
    public sealed class SignatureVerificationOptions
    {
        /// <summary>
        /// Gets or sets a <see cref="DocumentManifestCollection"/> representing the document to check the signatures against. This enables the ability to check whether the signatures match the document.
        /// </summary>
        public DocumentManifestCollection DocumentManifests { get; set; }

        /// <summary>
        /// Gets or sets the time of verification. Signing certificates that were valid at that time will pass the certificate validity check. 
        /// Setting this option will enable performing some checks on the certificate that were performed at signing time.
        /// </summary>
        public DateTime VerificationTime { get; set; }

        /// <summary>
        /// Gets an additional X509Certificate2 collection that may be used to check for a certificate's validity.
        /// </summary>
        public X509Certificate2Collection ExtraStore { get { return this.extraStore; } }

        /// <summary>
        /// Gets or sets the revocation mode of the check.
        /// </summary>
        public X509RevocationCheckMode RevocationCheckMode { get; set; }

        /// <summary>
        /// Gets or sets the verification flags.
        /// </summary>
        public SignatureVerificationFlags VerificationFlags { get; set; }

        /// <summary>
        /// Gets a value indicating whether the specified flag is set.
        /// </summary>
        /// <param name="flag">A flag to check.</param>
        /// <returns>true if the flag is set; false otherwise.</returns>
        internal bool HasFlag(SignatureVerificationFlags flag)
        {
            // Every bit of flag must be set. A combined flag only passes when all of its parts are
            // present. A zero flag always passes.
            return (this.VerificationFlags & flag) == flag;
        }

        /// <summary>
        /// The collection is created once and only exposed through a getter, so callers fill it in
        /// place instead of replacing it.
        /// </summary>
        private X509Certificate2Collection extraStore = new X509Certificate2Collection();
    }
}
