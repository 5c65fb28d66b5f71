using System;

namespace Obnevio.TextProviderClient
{
    /// <summary>
    /// Base of every TextProvider client error. TPCExceptionFactory rewraps on this type.
    /// </summary>
    [Serializable]
    public class TPCException : Exception
    {
        public TPCException(string message) : base(message) { }

        public TPCException(string message, Exception innerEx) : base(message, innerEx) { }
    }

    /// <summary>
    /// A named-pipe call to the TextProvider process failed; Error is the system error code.
    /// </summary>
    [Serializable]
    public class TPCPipeOperationException : TPCException
    {
        public int Error { get; private set; }

        public TPCPipeOperationException(int error) : this(error, null) { }

        public TPCPipeOperationException(int error, Exception innerEx) : base("Pipe operation failed, error " + error, innerEx)
        {
            Error = error;
        }
    }

    /// <summary>
    /// The TextProvider process could not be created; Error is the system error code.
    /// </summary>
    [Serializable]
    public class TPCCreateFailedException : TPCException
    {
        public int Error { get; private set; }

        public TPCCreateFailedException(int error) : this(error, null) { }

        public TPCCreateFailedException(int error, Exception innerEx) : base("TextProvider creation failed, error " + error, innerEx)
        {
            Error = error;
        }
    }
}
