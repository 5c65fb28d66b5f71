using System;
using System.Runtime.Serialization;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The exception that is thrown when an <see cref="Server"/> or <see cref="Volume"/> has not been connected.
    /// </summary>
    [Serializable]
    public class NoConnectionException : ObnevioRepositoryException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoConnectionException"/> class.
        /// </summary>
        public NoConnectionException() : this(Resources.EIC_NO_CONNECTION_INFO) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoConnectionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public NoConnectionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoConnectionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public NoConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoConnectionException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected NoConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
