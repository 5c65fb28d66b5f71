using System;

namespace Obnevio.DocumentServices
{
    //******************************************************************
    /// <summary>
    /// Represents an exception that occurred while importing a list in Document Services.
    /// </summary>
    //******************************************************************
    public sealed class ListImporterException : Exception
    {
        private string stackTrace;

        /// <summary>
        /// Initializes a new instance of the ListImporterException class using the supplied error message and inner exception. 
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">Inner exception object.</param>
        public ListImporterException(string message, Exception innerException)
            : base(message, innerException)
        {
            // With no inner exception the field stays null and the base stack trace is reported.
            if (innerException != null)
            {
                // The message is placed before the inner exception's trace, so the reported trace
                // reads as the message line followed by where the original failure was thrown, for
                // example "Bad row\r\n   at ...".
                this.stackTrace = message + "\r\n" + innerException.StackTrace;
            }
        }

        /// <summary>
        /// Gets the stack trace of the exception.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                // An inner exception with no stack trace still yields a non-empty field made of
                // the message plus a line break, so the override text is used.
                if (string.IsNullOrEmpty(this.stackTrace))
                {
                    return base.StackTrace;
                }
                else
                {
                    return this.stackTrace;
                }
            }
        }
    }
}
