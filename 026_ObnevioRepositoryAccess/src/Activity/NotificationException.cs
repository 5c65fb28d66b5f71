using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Represents any error related to ActivityMessage and Notification objects.
    /// </summary>
    [Serializable]
    public class NotificationException : Exception
    {
        /// <summary>
        /// Constructs a NotificationException.
        /// </summary>
        public NotificationException()
        {
        }

        /// <summary>
        /// Constructs a NotificationException given an exception message detailing the error that occurred.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        public NotificationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs a NotificationException given an exception message detailing the error that occurred and
        /// the Exception which caused this NotificationException to be constructed.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        /// <param name="innerException">  
        /// The Exception which caused this NotificationException to be created.
        /// </param>
        public NotificationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructs a NotificationException from a serialization stream.
        /// </summary>
        /// <param name="info"> SerializationInfo required for serialization. </param>
        /// <param name="context"> StreamingContext required for serialization. </param>
        protected NotificationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
