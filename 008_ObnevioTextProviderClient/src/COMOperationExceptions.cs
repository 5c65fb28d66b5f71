/*
 * Defines a family of serializable exception types that derive from TPCException, each with one
 * fixed message text. Every type has a parameterless constructor and one that takes an inner
 * exception, and both pass the same message to the base class.
 * TPCExceptionFactory.ExceptionWarpper uses Activator.CreateInstance to find the single-Exception
 * constructor when it rewraps a caught TPCException. So each type here can be rebuilt with its own
 * message, with the caught instance kept as the inner exception.
 */
using System;
using System.Linq;
using System.Security.Permissions;


namespace Obnevio.TextProviderClient
{
    [Serializable]
    public class TPCComInitializationException : TPCException
    {
        /// <summary>
        /// The message is fixed and callers cannot pass their own text, so the type alone tells
        /// which case occurred.
        /// </summary>
        public TPCComInitializationException() : base("No Com Initialized") { }

        /// <summary>
        /// Keeps the fixed message and stores the caught exception as InnerException; the factory
        /// calls this signature by reflection, so removing it would break rewrapping for this type.
        /// </summary>
        public TPCComInitializationException(System.Exception innerEx) : base("No Com Initialized", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCNotInitializedException : TPCException
    {
        public TPCNotInitializedException() : base("Not Initialized") { }

        public TPCNotInitializedException(System.Exception innerEx) : base("Not Initialized", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCTextProviderTerminatedException : TPCException
    {
        /// <summary>
        /// The message names the TextProvider process ending on an unhandled error during
        /// extraction, which sets this type apart from TPCTerminatedException further down.
        /// </summary>
        public TPCTextProviderTerminatedException() : base("The TextProvider process was terminated due to an unhandled exception when extracting text from a document.") { }

        public TPCTextProviderTerminatedException(System.Exception innerEx) : base("The TextProvider process was terminated due to an unhandled exception when extracting text from a document.", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCGeneralException : TPCException
    {
        public TPCGeneralException() : base("General Error") { }

        public TPCGeneralException(System.Exception innerEx) : base("General Error", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCFileTypeNotSupportedException : TPCException
    {
        public TPCFileTypeNotSupportedException() : base("File Ttype not supported") { }

        public TPCFileTypeNotSupportedException(System.Exception innerEx) : base("File Ttype not supported", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCTerminatedException : TPCException
    {
        /// <summary>
        /// TPCTextProviderTerminatedException is a separate type; both derive only from
        /// TPCException, so a catch on TPCException handles either one.
        /// </summary>
        public TPCTerminatedException() : base("TextProvider has been terminated") { }

        public TPCTerminatedException(System.Exception innerEx) : base("TextProvider has been terminated", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCInvalidExtensionException : TPCException
    {
        public TPCInvalidExtensionException() : base("There is no valid extension of the file") { }

        public TPCInvalidExtensionException(System.Exception innerEx) : base("There is no valid extension of the file", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCNoComCompromisedException : TPCException
    {
        /// <summary>
        /// Together with TPCNotSupportedWhenCompromisedException below, this reports the
        /// compromised case through separate types with separate messages.
        /// </summary>
        public TPCNoComCompromisedException() : base("No Com compromised") { }

        public TPCNoComCompromisedException(System.Exception innerEx) : base("No Com compromised", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCNotSupportedWhenCompromisedException : TPCException
    {
        public TPCNotSupportedWhenCompromisedException() : base("Not supported when compromised") { }

        public TPCNotSupportedWhenCompromisedException(System.Exception innerEx) : base("Not supported when compromised", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCCallCommandLineFailException : TPCException
    {
        public TPCCallCommandLineFailException() : base("Call command line failed") { }

        public TPCCallCommandLineFailException(System.Exception innerEx) : base("Call command line failed", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCPendingException : TPCException
    {
        /// <summary>
        /// A task waiting to be handled raises this type, while one already being handled raises
        /// TPCBusyException below; a caller can tell them apart only by type.
        /// </summary>
        public TPCPendingException() : base("Task is in the waiting list, and not processed yet.") { }

        public TPCPendingException(System.Exception innerEx) : base("Task is in the waiting list, and not processed yet.", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCBusyException : TPCException
    {
        public TPCBusyException() : base("Task is in processing") { }

        public TPCBusyException(System.Exception innerEx) : base("Task is in processing", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCInvalidExtractTaskException : TPCException
    {
        /// <summary>
        /// Raised for an extract task the message calls invalid; it adds no data beyond the message
        /// and any inner exception.
        /// </summary>
        public TPCInvalidExtractTaskException() : base("The specified extract task is invalid") { }

        public TPCInvalidExtractTaskException(System.Exception innerEx) : base("The specified extract task is invalid", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCTooManyInstancesException : TPCException
    {
        /// <summary>
        /// The message asks that other tasks be killed, but the type carries no count or limit
        /// value.
        /// </summary>
        public TPCTooManyInstancesException() : base("Too many tasks, need to kill other tasks") { }

        public TPCTooManyInstancesException(System.Exception innerEx) : base("Too many tasks, need to kill other tasks", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCCanceledException : TPCException
    {
        /// <summary>
        /// Cancellation is reported as a TPCException subtype, so a handler that catches only
        /// OperationCanceledException will not catch it.
        /// </summary>
        public TPCCanceledException() : base("Task has been canceled") { }

        public TPCCanceledException(System.Exception innerEx) : base("Task has been canceled", innerEx)
        {
        }
    }


    [Serializable]
    public class TPCSourceFileNotExistException : TPCException
    {
        /// <summary>
        /// TPCDestFileNotExistException below covers the missing-destination case; the message does
        /// not name the path.
        /// </summary>
        public TPCSourceFileNotExistException() : base("Source file not exist") { }

        public TPCSourceFileNotExistException(System.Exception innerEx) : base("Source file not exist", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCDestFileNotExistException : TPCException
    {
        public TPCDestFileNotExistException() : base("Destination file not exist") { }

        public TPCDestFileNotExistException(System.Exception innerEx) : base("Destination file not exist", innerEx)
        {
        }
    }

    [Serializable]
    public class TPCSourceAndDestEqualsException : TPCException
    {

        /// <summary>
        /// Covers the case the message describes, where source and destination are the same file;
        /// no paths are stored on the exception.
        /// </summary>
        public TPCSourceAndDestEqualsException() : base("The source file are the same as destination file") { }

        public TPCSourceAndDestEqualsException(System.Exception innerEx) : base("The source file are the same as destination file", innerEx)
        {
        }
    }

}
