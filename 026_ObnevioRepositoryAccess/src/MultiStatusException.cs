using System;
using System.Security;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The exception that is thrown when multiple operations resulted from a transaction fails.
    /// </summary>
    [Serializable]
    public class MultiStatusException : ObnevioRepositoryException
    {
        /// <summary>
        /// List that contains all the additional exceptions.
        /// </summary>
        private List<InnerExtraException> extraErrors = new List<InnerExtraException>(4);

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        public MultiStatusException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public MultiStatusException(int errorCode) : base(errorCode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MultiStatusException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The message.</param>
        public MultiStatusException(int errorCode, string message) : base(errorCode, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MultiStatusException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets or sets the error code. If ExtraErrorCount is 1, this function returns the error code of the
        /// extra exception.
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                // With exactly one extra error, that error's code stands in for the whole
                // exception. With zero or two or more, the code passed to the constructor or
                // setter is returned.
                if (extraErrors.Count == 1)
                {
                    // Index 0 is the first added extra error, not the inherited InnerException.
                    return extraErrors[0].ErrorCode;
                }
                return base.ErrorCode;
            }
            set
            {
                // The setter always writes the base value. While exactly one extra error is held,
                // the getter does not return what was set here.
                base.ErrorCode = value;
            }
        }

        /// <summary>
        /// Gets the message. If ExtraErrorCount is 1, this function returns the message of the
        /// extra exception.
        /// </summary>
        public override string Message
        {
            get
            {
                // A single extra error replaces the base message outright rather than being
                // appended to it.
                if (extraErrors.Count == 1)
                {
                    return extraErrors[0].Message;
                }

                // The format is the base message, then one newline-prefixed line per extra error.
                // For example, a base "Batch failed" with two extra errors "A" and "B" gives
                // "Batch failed\nA\nB".
                StringBuilder msg = new StringBuilder(32);

                msg.Append(base.Message);

                // get the other exceptions
                for (int i = 0; i < extraErrors.Count; i++)
                {
                    // The separator is a bare "\n", not Environment.NewLine, so the result is the
                    // same on every platform.
                    msg.Append("\n");
                    msg.Append(extraErrors[i].Message);
                }
                return msg.ToString();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiStatusException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected MultiStatusException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            // The key "ExtraErrors" must match the one written in GetObjectData, or
            // deserialization fails.
            extraErrors = (List<InnerExtraException>) info.GetValue("ExtraErrors", typeof(List<InnerExtraException>));
        }

        /// <summary>
        /// Gets the number of extra errors collected. This doesn't include the first exception.
        /// </summary>
        public int ExtraErrorCount
        {
            get
            {
                return extraErrors.Count;
            }
        }

        /// <summary>
        /// Returns an extra exception. The first exception is stored as the inherited InnerException.
        /// After accessing all extra errors, the caller can iterate through the inner exceptions to
        /// access any extra exceptions.
        /// </summary>
        /// <param name="index">index of the extra error to retrieve</param>
        /// <returns>index-th exception of the extra errors</returns>
        public InnerExtraException GetExtraError(int index)
        {
            // This indexes the list directly, so an index outside 0..ExtraErrorCount-1 throws
            // ArgumentOutOfRangeException.
            return extraErrors[index];
        }

        /// <summary>
        /// Add an extra exception to the collection.
        /// </summary>
        /// <param name="newExtraError">extra exception to add</param>
        public void AddExtraError(InnerExtraException newExtraError)
        {
            // A null here would later break the Message and ErrorCode getters, which dereference
            // every entry.
            if (newExtraError == null)
            {
                throw new ArgumentNullException("newExtraError");
            }
            extraErrors.Add(newExtraError);
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The whole list is serialized, so every InnerExtraException it holds must itself be
            // serializable.
            info.AddValue("ExtraErrors", extraErrors);
        }
    }
}
