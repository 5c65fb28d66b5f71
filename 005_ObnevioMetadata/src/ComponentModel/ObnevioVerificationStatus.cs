namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the signature verification status.
    /// </summary>
    public enum ObnevioVerificationStatus //published enum
    {
        /// <summary>
        /// Unknown status.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Untrusted counter signature.
        /// </summary>
        [SRDisplayName("Metadata_Signature_Untrusted_CounterSignature")]
        UntrustedCounterSignature = 1,
        /// <summary>
        /// Invalid signature.
        /// </summary>
        [SRDisplayName("Metadata_Signature_Document_Modified")]
        InvalidSignature = 2,
        /// <summary>
        /// Untrusted signature.
        /// </summary>
        [SRDisplayName("Metadata_Signature_Untrusted_Certificate_Chain")]
        UnTrustedSignature = 3,
        /// <summary>
        /// Untrusted certificate chain.
        /// </summary>
        [SRDisplayName("Metadata_Signature_Untrusted_Certificate_Chain")]
        UnTrustedCertifcateChain = 4,
        /// <summary>
        /// Verification succeeded.
        /// </summary>
        [SRDisplayName("Metadata_Signature_Document_Valid")]
        Success = 5,
        // Names the metadata UI uses for the same states.
        [SRDisplayName("Metadata_Signature_Document_Valid")]
        Valid = Success,
        [SRDisplayName("Metadata_Signature_Document_Valid")]
        IsValid = Success,
        [SRDisplayName("Metadata_Signature_Document_Valid")]
        SIGNATURE_STATUS_VALID = Success,
        SIGNATURE_STATUS_UNKNOWN = Unknown
    } //ObnevioVerificationStatus
} //Obnevio.Metadata.ComponentModel
