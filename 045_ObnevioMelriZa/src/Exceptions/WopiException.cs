using System;
using System.Collections.Generic;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// An error that carries the response headers to send back with its status code.
    /// </summary>
    public interface IWopiException
    {
        IDictionary<string, string> Headers { get; }
    }

    /// <summary>
    /// Base of the WOPI errors. The handler copies Headers onto the response and answers with
    /// the status code of the exception's type.
    /// </summary>
    public class WopiException : Exception, IWopiException
    {
        /// <summary>
        /// Response header that passes the repository server's error code on to the caller.
        /// </summary>
        public const string QuabeLioErrorCodeHeader = "X-LF-ErrorCode";

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WopiException()
        {
        }

        public WopiException(string message)
            : base(message)
        {
        }

        public IDictionary<string, string> Headers
        {
            get { return _headers; }
        }

        /// <summary>
        /// Adds the repository server's error code; an absent code adds nothing.
        /// </summary>
        public void AddQuabeLioError(string errorCode)
        {
            AddHeader(QuabeLioErrorCodeHeader, errorCode);
        }

        protected void AddHeader(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                _headers[name] = value;
            }
        }
    }

    public class WopiNotImplementedException : WopiException
    {
    }

    public class WopiUnautherizedException : WopiException
    {
    }

    public class WopiNotFoundException : WopiException
    {
    }

    public class WopiPreconditionFailedException : WopiException
    {
    }

    public class WopiRequestEntiryTooLargeException : WopiException
    {
    }

    public class WopiBadRequestException : WopiException
    {
        public void AddValidRelativeTarget(string validRelativeTarget)
        {
            AddHeader(WopiHeaders.ValidRelativeTarget, validRelativeTarget);
        }

        public void AddInvalidFileNameError(string error)
        {
            AddHeader(WopiHeaders.InvalidFileNameError, error);
        }

        public void AddInvalidContainerNameError(string error)
        {
            AddHeader(WopiHeaders.InvalidContainerNameError, error);
        }
    }

    public class WopiConflictException : WopiException
    {
        /// <summary>
        /// Sends the current lock back in X-WOPI-Lock. An empty lock is sent as an empty header,
        /// which tells the client that the file is not locked.
        /// </summary>
        public void AddLockHeader(string lockId)
        {
            Headers[WopiHeaders.Lock] = lockId ?? "";
        }

        public void AddValidRelativeTarget(string validRelativeTarget)
        {
            AddHeader(WopiHeaders.ValidRelativeTarget, validRelativeTarget);
        }
    }
}
