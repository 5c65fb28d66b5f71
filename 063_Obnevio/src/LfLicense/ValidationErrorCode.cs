using System;

namespace Obnevio.LfLicense
{
    /// <summary>
    /// Outcome of validating an application block of a licence. NoError and License_OK are the
    /// one success code under the two names callers use.
    /// </summary>
    public enum ValidationErrorCode
    {
        NoError = 0,
        License_OK = NoError,
        InvalidSignature,
        LicenseExpired,
        ExpirationDateExpired,
        ActivationExpired,
        VersionExpired,
        NotRegistered,
        InvalidMachine,
        MismatchedData,
        MismatchedFingerPrint,
        MismatchedHostID,
        ExceededCPUCount,
        ManagerNotFound,
        ConnectionFailed,
        BadResponse,
        Timeout,
        NetworkNotFound,
        NetworkInaccessible,
        NetworkUnavailable,
        RegistryEntriesNotFound,
        RegistryNotClosed,
        UnknownException,
        UnknownWebException,
    }

    /// <summary>
    /// How IsMatchingVersion compares: Exact wants the same major and minor version, Compatible
    /// the same major version and at least the minor one.
    /// </summary>
    public enum VersionCheckType
    {
        Exact,
        Compatible,
    }

    /// <summary>
    /// A licence that did not validate, with the code that says why.
    /// </summary>
    [Serializable]
    public class ApplicationValidationException : Exception
    {
        public ApplicationValidationException(ValidationErrorCode errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public ValidationErrorCode ErrorCode { get; private set; }
    }
}
