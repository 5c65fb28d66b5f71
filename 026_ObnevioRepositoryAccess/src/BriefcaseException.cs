using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents errors encountered while accessing a briefcase file.
    /// </summary>
    [Serializable]
    public class BriefcaseException : Obnevio.RepositoryAccess.ObnevioRepositoryException
    {
        /// <summary>
        /// Constructs a BriefcaseException.
        /// </summary>
        public BriefcaseException()
        { }

        /// <summary>
        /// Constructs a BriefcaseException containing a message.
        /// </summary>
        /// <param name="message">A message describing this exception.</param>
        public BriefcaseException(string message) : base(message)
        {}

        /// <summary>
        /// Constructs a BriefcaseException containing a message and a reference to the inner exception that 
        /// is the reason this BriefcaseException is thrown.
        /// </summary>
        /// <param name="message">A message describing this exception.</param>
        /// <param name="innerException">The exception that is the reason for this Exception.</param>
        public BriefcaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructs a BriefcaseException based on data that implemented serialization.
        /// </summary>
        /// <param name="info">The object that holds the data for serialization.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected BriefcaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
