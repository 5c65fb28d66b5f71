namespace Obnevio
{
    using System;

    /// <summary>
    /// An exception that can be thrown for hard-coded, non-localized
    /// messages that have no localized versions.
    /// </summary>
    public class NotLocalizedException : InvalidOperationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotLocalizedException"/> class.
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        public NotLocalizedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotLocalizedException"/> class.
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="innerException">An inner exception inserted within the message.</param>
        public NotLocalizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
