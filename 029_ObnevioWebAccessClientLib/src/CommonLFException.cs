/*
 * Exception that carries a numeric error code and call stack text supplied by the thrower.
 * StackTrace returns that text instead of the trace the runtime records.
 */
using System;

namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonLFException : Exception
    {
        /// <summary>
        /// Starts empty, but each constructor replaces it, even with null.
        /// </summary>
        private string callstack = string.Empty;

        #region Constructors

        public CommonLFException(String message, int errorCode, String callstack)
            : base(message)
        {
            ErrorCode = errorCode;
            this.callstack = callstack;
        }

        public CommonLFException(String message, int errorCode, String callstack, Exception inner)
            : base(message, inner)
        {
            ErrorCode = errorCode;
            this.callstack = callstack;
        }

        #endregion Constructors

        #region Properties

        public int ErrorCode { get; private set; }

        public override String StackTrace
        {
            get
            {
                return callstack;
            }
        }

        #endregion Properties
    }
}
