using System;
using System.Globalization;
using System.Net;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// The status of an HTTP response. It converts to and from <see cref="int"/> and
    /// <see cref="HttpStatusCode"/> and compares with either, so a status can be checked as
    /// "status == 200", "status == HttpStatusCode.OK" or "status == HttpStatus.MultiStatus";
    /// the WebDAV codes the framework enum lacks (207, 423, ...) are here as members.
    /// </summary>
    [Serializable]
    public struct HttpStatus : IEquatable<HttpStatus>
    {
        /// <summary>
        /// A default HttpStatus has code 0, which is neither a success nor any named member.
        /// </summary>
        private readonly int code;

        public HttpStatus(int code)
        {
            this.code = code;
        }

        public static readonly HttpStatus OK = new HttpStatus(200);
        /// <summary>
        /// Same value as OK; the two compare equal.
        /// </summary>
        public static readonly HttpStatus Ok = OK;
        public static readonly HttpStatus Created = new HttpStatus(201);
        public static readonly HttpStatus Accepted = new HttpStatus(202);
        public static readonly HttpStatus NoContent = new HttpStatus(204);
        public static readonly HttpStatus PartialContent = new HttpStatus(206);
        public static readonly HttpStatus MultiStatus = new HttpStatus(207);
        public static readonly HttpStatus BadRequest = new HttpStatus(400);
        public static readonly HttpStatus Unauthorized = new HttpStatus(401);
        public static readonly HttpStatus Forbidden = new HttpStatus(403);
        public static readonly HttpStatus NotFound = new HttpStatus(404);
        public static readonly HttpStatus Conflict = new HttpStatus(409);
        public static readonly HttpStatus Locked = new HttpStatus(423);

        /// <summary>The numeric status code.</summary>
        public int Code
        {
            get { return code; }
        }

        /// <summary>True for a 2xx status.</summary>
        public bool IsSuccess
        {
            // Range 200 to 299 inclusive: 204 and 207 count as success, 199 and 300 do not.
            get { return code >= 200 && code < 300; }
        }

        /// <summary>
        /// There is no range check, so any int becomes a status, even a negative one.
        /// </summary>
        public static implicit operator HttpStatus(int code)
        {
            return new HttpStatus(code);
        }

        public static implicit operator int(HttpStatus status)
        {
            return status.code;
        }

        public static implicit operator HttpStatus(HttpStatusCode code)
        {
            return new HttpStatus((int)code);
        }

        /// <summary>
        /// A code the enum has no member for still casts, giving an unnamed HttpStatusCode value
        /// rather than an exception.
        /// </summary>
        public static implicit operator HttpStatusCode(HttpStatus status)
        {
            return (HttpStatusCode)status.code;
        }

        public static bool operator ==(HttpStatus left, HttpStatus right)
        {
            return left.code == right.code;
        }

        public static bool operator !=(HttpStatus left, HttpStatus right)
        {
            return left.code != right.code;
        }

        public bool Equals(HttpStatus other)
        {
            return code == other.code;
        }

        /// <summary>
        /// A boxed HttpStatusCode or int with the same number also counts as equal, so
        /// NotFound.Equals(404) is true.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is HttpStatus)
                return Equals((HttpStatus)obj);
            if (obj is HttpStatusCode)
                return code == (int)(HttpStatusCode)obj;
            if (obj is int)
                return code == (int)obj;
            return false;
        }

        public override int GetHashCode()
        {
            // The code itself, so statuses that are equal by Equals also hash alike.
            return code;
        }

        /// <summary>The name of the status where the framework knows one, else the number.</summary>
        public override string ToString()
        {
            // A code without a framework name, such as 599, prints as digits in the invariant
            // culture. Where the enum gives one number two names, either name may print.
            return Enum.IsDefined(typeof(HttpStatusCode), code)
                ? ((HttpStatusCode)code).ToString()
                : code.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// HTTP helpers.
    /// </summary>
    public static class HttpUtil
    {
        /// <summary>The status values (see <see cref="Obnevio.HttpClient.HttpStatus"/>).</summary>
        public static class HttpStatus
        {
            /// <summary>
            /// Fully qualified because inside this class the name HttpStatus means the class
            /// itself.
            /// </summary>
            public static readonly Obnevio.HttpClient.HttpStatus OK = Obnevio.HttpClient.HttpStatus.OK;
            public static readonly Obnevio.HttpClient.HttpStatus Created = Obnevio.HttpClient.HttpStatus.Created;
            public static readonly Obnevio.HttpClient.HttpStatus Accepted = Obnevio.HttpClient.HttpStatus.Accepted;
            public static readonly Obnevio.HttpClient.HttpStatus NoContent = Obnevio.HttpClient.HttpStatus.NoContent;
            public static readonly Obnevio.HttpClient.HttpStatus MultiStatus = Obnevio.HttpClient.HttpStatus.MultiStatus;
            public static readonly Obnevio.HttpClient.HttpStatus NotFound = Obnevio.HttpClient.HttpStatus.NotFound;
            public static readonly Obnevio.HttpClient.HttpStatus Locked = Obnevio.HttpClient.HttpStatus.Locked;
        }
    }
}
