/*
 * A DbException subclass that reports its own ErrorCode rather than the base class's. Only the
 * three-argument constructor sets that code; every other constructor, including the serialization
 * one that hands everything to the base, leaves ErrorCode at 0.
 */
using Obnevio;
using System;
using System.Data.Common;
using System.Runtime.Serialization;


namespace Obnevio.Project.Data.Runtime
{
    [Serializable]
    public class DataTypeMismatchException : DbException
    {
        private int errorCode;

        public DataTypeMismatchException()
        {
        }

        public DataTypeMismatchException(string message) : base(message) { }

        public DataTypeMismatchException(SerializationInfo info, StreamingContext context) : base(info, context) { }


        public DataTypeMismatchException(string message, Exception innerException)
            : base(message, innerException) { }

        public DataTypeMismatchException(string message, int errorCode, Exception innerException)
            : base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Overrides the base value so the code passed to the three-argument constructor is what
        /// callers read.
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
    }
}
