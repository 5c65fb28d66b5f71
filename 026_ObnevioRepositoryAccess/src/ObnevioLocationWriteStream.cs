/*
 * Provides a write-only stream whose bytes become the body of an HTTP request to the given URL,
 * sent with PUT unless another method is passed. The constructor builds the request, adds the
 * content type, lock and range headers, and opens the request body stream. Write and Flush pass
 * straight through to that body stream. The request is only sent when the stream is closed or
 * disposed. At that point any response other than 200 or 201 is decoded and thrown, so callers see
 * upload failures from Close rather than from Write.
 */
using Obnevio.HttpClient;
using System;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    internal class ObnevioLocationWriteStream : Stream
    {
        private Stream stream;
        private string contentType_;
        private string byteRange_;
        protected ISession session;
        protected HttpRequest request;
        private bool disposed;
        private string requestMethod;
        private LocationDataFormat locFormat;

        /// <summary>
        /// Delegates with StreamRange(-1, -1) as the byte range and reorders the method and session
        /// arguments for the full constructor.
        /// </summary>
        internal ObnevioLocationWriteStream(HttpUrl url, string contentType, string lockToken, LocationDataFormat locFormat, ISession session, string method = "PUT") :
            this(url, contentType, new StreamRange(-1, -1), lockToken, locFormat, method, session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
        }

        internal ObnevioLocationWriteStream(HttpUrl url, string contentType, StreamRange byteRange,
            string lockToken, LocationDataFormat locFormat, string method, ISession session)
            : base()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The JSON location format needs a server at LF_104 or later; other formats skip this
            // check.
            if (locFormat == LocationDataFormat.JSON && SessionHelper.GetLFVersion(session) < LFVersion.LF_104)
                throw new UnsupportedFeatureException(LFVersion.LF_104);

            this.session = session;
            this.locFormat = locFormat;

            // Both a null and an empty content type fall back to application/octet-stream.
            if (String.IsNullOrEmpty(contentType))
                this.contentType_ = "application/octet-stream";
            else
                this.contentType_ = contentType;

            // The Range header is added below only when this string is non-empty.
            this.byteRange_ = Document.RangeToString(byteRange);

            bool success = false;

            this.requestMethod = method;

            try
            {
                this.request = SessionHelper.CreateRequest(this.session, url);
                this.request.Method = this.requestMethod;

                request.Headers.Add(LegacyConstants.HEADER_CONTENT_TYPE, contentType_);
                if (false == String.IsNullOrEmpty(lockToken))
                    request.Headers.Add(LegacyConstants.HEADER_IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                if (this.byteRange_.Length > 0)
                    request.Headers.Add(LegacyConstants.HEADER_RANGE, this.byteRange_);

                stream = request.GetRequestStream();
                success = true;
            }
            finally
            {
                // On success the request is kept open, because Dispose needs it later to send the
                // body. Only a failure before that point closes it here.
                if (false == success && null != this.request)
                    this.request.Close();
            }
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanTimeout
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return stream.Length; }
        }

        public override long Position
        {
            get
            {
                return stream.Position;
            }
            set
            {
                // The stream cannot be repositioned: assigning the current position is accepted,
                // and any other value throws.
                if (value != stream.Position)
                    throw new NotSupportedException();
            }
        }

        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            Dispose(true);
        }

        public override void Flush()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Allows only seeks that leave the position unchanged, such as Seek(0, Current) or
            // Seek(Position, Begin), so callers can query the position without moving it.
            if ((origin == SeekOrigin.Current && offset == 0) ||
                (origin == SeekOrigin.Begin && offset == Position))
                return Position;

            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            // Rejects an offset at or past the end of the buffer and a count outside 1 to
            // buffer.Length, so a zero-byte write throws.
            if (offset >= buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            if (count > buffer.Length || count < 1)
                throw new ArgumentOutOfRangeException(nameof(count));

            stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The disposed flag makes repeated Close or Dispose calls send the request only once.
            if (false == this.disposed)
            {
                try
                {
                    this.Flush();
                    // Sending happens here. It is the only place the written body reaches the
                    // server, so data written but never closed is not uploaded.
                    using (HttpResponse response = SessionHelper.SendRequest(this.session, this.request))
                    {
                        if (response.StatusCode != 200 && response.StatusCode != 201)
                        {
                            // The body stream is closed before the error is thrown. On the success
                            // path it is closed after the response is checked.
                            stream.Close();
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                    stream.Close();
                }
                finally
                {
                    // Set in finally so a failed send is not retried on a second Close, and the
                    // request is released either way.
                    this.disposed = true;
                    if (null != this.request)
                    {
                        this.request.Close();
                        this.request = null;
                    }
                }
            }
            this.disposed = true;
        }
    }
}
