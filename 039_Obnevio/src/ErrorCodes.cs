namespace Obnevio
{
    /// <summary>
    /// Error codes of ER under the names the user broadcaster uses.
    /// </summary>
    internal static class ExceptionResource
    {
        /// <summary>
        /// An argument is not a valid address or port.
        /// </summary>
        internal const int ArgumentInvalid = ER.InvalidIpOrPort;
    }

    /// <summary>
    /// Error codes of ER under the names the secure string uses.
    /// </summary>
    internal static class ErrorCode
    {
        /// <summary>
        /// A secure string was compared with a value it cannot be compared with.
        /// </summary>
        internal const int NumberValueTooHigh = ER.SecureString_CompareToFailed;
    }
}
