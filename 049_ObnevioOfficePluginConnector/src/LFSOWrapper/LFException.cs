using System;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Exception class that is used in our SO Wrapper
    /// </summary>
    public sealed class LFException : Exception
    {
        #region Error Codes

        // These error codes are specific to the SO Wrapper
        // Other error codes will be the HRESULT from LFSO

        public const int WAVersionNotSupportedErrorCode = 90010;

        #endregion Error Codes

        #region Members

        /// <summary>
        /// Only read by StackTrace, which replaces the base trace entirely.
        /// </summary>
        private string callstack = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LFException class
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="errorCode">The specified error code.</param>
        /// <param name="callstack">The stacktrace of the exception</param>
        public LFException(string message, int errorCode, string callstack) : base(message)
        {
            // Either WAVersionNotSupportedErrorCode or an HRESULT passed through unchanged, so
            // callers must not assume the value is positive.
            this.ErrorCode = errorCode;
            // Stored as given; the empty-string default only holds until a constructor runs, and
            // both constructors overwrite it.
            this.callstack = callstack;
        }

        /// <summary>
        /// Initializes a new instance of the LFException class
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="errorCode">The specified error code.</param>
        /// <param name="callstack">The stacktrace of the exception</param>
        /// <param name="inner">The exception that is the cause of the thrown exception</param>
        public LFException(string message, int errorCode, string callstack, Exception inner) : base(message, inner)
        {
            this.ErrorCode = errorCode;
            this.callstack = callstack;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The error code of the exception.
        /// </summary>
        public int ErrorCode { get; private set; }
        /// <summary>
        /// The stacktrace of the exception.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                // Returns the stored call stack instead of the runtime trace, so consumers see the
                // stack captured at the point of failure rather than where this exception was
                // thrown. If the constructor received null, this returns null.
                return callstack;
            }
        }

        #endregion Public Properties
    }
}
