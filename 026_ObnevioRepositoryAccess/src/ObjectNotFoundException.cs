using System;
using System.Security;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// The exception that is thrown when an <see cref="Entry"/> that the user tried to refernce is not valid.
	/// </summary>
	[Serializable]
	public class ObjectNotFoundException : ObnevioRepositoryException
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        public ObjectNotFoundException()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public ObjectNotFoundException(int errorCode) : base(errorCode)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ObjectNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The message.</param>
        public ObjectNotFoundException(int errorCode, string message) : base(errorCode, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public ObjectNotFoundException(string message, Exception inner) : base(message, inner)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected ObjectNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
