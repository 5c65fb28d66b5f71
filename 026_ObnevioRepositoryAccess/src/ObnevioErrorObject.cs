using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Abstract exception class to encapsulate an object name, encountered exception type, and
    /// associated Obnevio error code.
    /// </summary>
    [Serializable()]
    public abstract class ObnevioErrorObject
    {
        /// <summary>
        /// The session is excluded from serialization, so a deserialized error object has a null
        /// session.
        /// </summary>
        [NonSerialized()]
        internal ISession mySession;
        ObnevioRepositoryException exception;
        private string objectName;

        /// <summary>
        /// Constructs a <c>ObnevioErrorObject</c> object with the specified parameters.
        /// </summary>
        /// <param name="objName">The name of the object that had error. If the name is
        /// null, it will be converted into an empty string.</param>
        /// <param name="e">The <c>ObnevioRepositoryException</c> object encapsulated.</param>
        /// <param name="session">The <c>Session</c> associated with the exception if availalbe.</param>
        protected ObnevioErrorObject(string objName, ObnevioRepositoryException e, ISession session)
        {
            // Stored as given; the null-to-empty conversion described in the documentation is not
            // done here, so ObjectName can return null.
            objectName = objName;
            exception = e;
            this.mySession = session;
        }

        /// <summary>
        /// Gets the object name portion of this object.
        /// </summary>
        /// <returns>The name of the object that had error.</returns>
        public string ObjectName
        {
            get { return objectName; }
        }

        /// <summary>
        /// Gets the Obnevio error code encapsulated in this object.
        /// </summary>
        /// <returns>The Obnevio error code associated with the object that had error.</returns>
        public int ErrorCode
        {
            get
            {
                // No exception means the error code is 0, and Message then returns an empty
                // string.
                if (exception == null)
                    return 0;
                return exception.ErrorCode;
            }
        }

        /// <summary>
        /// Gets the message describing the error that had occurred on the object.
        /// </summary>
        /// <returns>the detailed message associated with the object that had error.</returns>
        public string Message
        {
            get
            {
                // The exception's message takes priority; the resource lookup is reached only if
                // an error code exists without an exception, which the ErrorCode getter makes
                // impossible.
                if (this.exception != null)
                    return this.exception.Message;
                else if (this.ErrorCode != 0)
                    return ObnevioResource.LookupObnevioErrorMessage(this.ErrorCode);
                return "";
            }
        }

        /// <summary>
        /// Gets the encapsulated <c>ObnevioRepositoryException</c> object.
        /// </summary>
        /// <returns>A <c>ObnevioRepositoryException</c> associated with the error.</returns>
        public ObnevioRepositoryException InnerException
        {
            get { return exception; }
        }
    }
}
