using System;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The exception that is thrown when an error occurs while negotiation the SSL connection to the server.
    /// </summary>
    [Serializable]
    public class SslException : ObnevioRepositoryException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SslException"/> class.
        /// </summary>
        public SslException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SslException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SslException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SslException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SslException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SslException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected SslException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
