using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// One HTTP request: method, path, headers and a body written through
    /// <see cref="GetRequestStream"/>. <see cref="SendRequest"/> sends it on its connection.
    /// </summary>
    public class HttpRequest : IDisposable
    {
        private readonly HttpConnection connection;
        private MemoryStream body;
        private Stream fileBody;
        private bool compressed;
        private bool closed;

        internal HttpRequest(HttpConnection connection, Uri requestUri)
        {
            this.connection = connection;
            RequestUri = requestUri;
            Method = "GET";
            Headers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            ContentLength = -1;
            AllowWriteStreamBuffering = true;
            AllowReadStreamBuffering = true;
            ReadWriteTimeout = connection.Timeout;
        }

        /// <summary>The connection the request is sent on.</summary>
        public HttpConnection Connection
        {
            get { return connection; }
        }

        /// <summary>HTTP verb (GET, PUT, PROPFIND, XREPORT, ...).</summary>
        public string Method { get; set; }

        /// <summary>Path (relative to the server) or absolute URI of the request.</summary>
        public Uri RequestUri { get; set; }

        /// <summary>Content-Type of the body.</summary>
        public string ContentType { get; set; }

        /// <summary>Credential for this request alone; null uses the connection's.</summary>
        public HttpCredential Credentials { get; set; }

        /// <summary>Accept header.</summary>
        public string Accept { get; set; }

        /// <summary>Host header; null uses the connection's server.</summary>
        public string Host { get; set; }

        /// <summary>Length of the body when known in advance; -1 when not.</summary>
        public long ContentLength { get; set; }

        /// <summary>Other request headers, by name (values are written with ToString).</summary>
        public IDictionary<string, object> Headers { get; private set; }

        /// <summary>Time allowed for sending the request and reading the response.</summary>
        public TimeSpan ReadWriteTimeout { get; set; }

        /// <summary>Whether the body is kept in memory until the request is sent.</summary>
        public bool AllowWriteStreamBuffering { get; set; }

        /// <summary>Whether the response body is read fully before SendRequest returns.</summary>
        public bool AllowReadStreamBuffering { get; set; }

        /// <summary>
        /// Gets the stream the body is written to. The body is sent by <see cref="SendRequest"/>.
        /// </summary>
        public Stream GetRequestStream()
        {
            if (closed)
                throw new ObjectDisposedException(GetType().Name);
            if (body == null)
                body = new RequestBodyStream();
            return body;
        }

        /// <summary>
        /// Gets the stream the body is written to: <see cref="ContentStreamOptions.Compressed"/>
        /// sends it gzip-compressed (Content-Encoding: gzip);
        /// <see cref="ContentStreamOptions.UseFileStreamForLargeFile"/> keeps it in a temporary
        /// file instead of memory.
        /// </summary>
        public Stream GetRequestStream(ContentStreamOptions options)
        {
            if (closed)
                throw new ObjectDisposedException(GetType().Name);
            if ((options & ContentStreamOptions.UseFileStreamForLargeFile) != 0)
            {
                if (fileBody == null)
                {
                    string fileBodyPath = Path.GetTempFileName();
                    fileBody = new FileStream(fileBodyPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose);
                }
                return new KeepOpenStream(fileBody);
            }
            Stream stream = GetRequestStream();
            if ((options & ContentStreamOptions.Compressed) != 0)
            {
                compressed = true;
                return new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress, true);
            }
            return stream;
        }

        /// <summary>
        /// Builds the System.Net.Http message that this request stands for.
        /// </summary>
        internal HttpRequestMessage ToRequestMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(Method), connection.MakeAbsolute(RequestUri));
            bool noBodyVerb = string.Equals(Method, "GET", StringComparison.OrdinalIgnoreCase) || string.Equals(Method, "HEAD", StringComparison.OrdinalIgnoreCase);
            bool hasBody = (body != null && body.Length > 0) || fileBody != null || ContentLength > 0;
            // A GET or HEAD with nothing written sends no body (the HTTP stack refuses one for these verbs).
            if (hasBody || (!noBodyVerb && (body != null || ContentLength == 0)))
            {
                HttpContent content;
                if (fileBody != null)
                {
                    fileBody.Position = 0;
                    content = new StreamContent(new KeepOpenStream(fileBody));
                }
                else
                {
                    content = new ByteArrayContent(body != null ? body.ToArray() : new byte[0]);
                }
                if (compressed)
                    content.Headers.ContentEncoding.Add("gzip");
                if (!string.IsNullOrEmpty(ContentType))
                    content.Headers.TryAddWithoutValidation("Content-Type", ContentType);
                message.Content = content;
            }
            if (!string.IsNullOrEmpty(Accept))
                message.Headers.TryAddWithoutValidation("Accept", Accept);
            if (!string.IsNullOrEmpty(Host))
                message.Headers.Host = Host;
            if (!string.IsNullOrEmpty(connection.UserAgent))
                message.Headers.TryAddWithoutValidation("User-Agent", connection.UserAgent);
            if (!connection.KeepAlive)
                message.Headers.ConnectionClose = true;
            HttpCredential credential = Credentials ?? connection.Credential;
            if (credential != null && !Headers.ContainsKey("Authorization"))
            {
                if (!string.IsNullOrEmpty(credential.Token))
                    message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", credential.Token);
                else if (credential.Scheme == HttpAuthenticationScheme.Basic && credential.UserName != null)
                    message.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password)));
            }
            foreach (KeyValuePair<string, object> header in Headers)
            {
                string value = header.Value == null ? string.Empty : header.Value.ToString();
                if (!message.Headers.TryAddWithoutValidation(header.Key, value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, value);
                }
            }
            message.SetTimeout(ReadWriteTimeout > TimeSpan.Zero ? ReadWriteTimeout : System.Threading.Timeout.InfiniteTimeSpan);
            return message;
        }

        /// <summary>
        /// Sends the request and returns the response, whatever its status.
        /// </summary>
        /// <exception cref="HttpException">The server could not be reached or did not answer in time.</exception>
        public HttpResponse SendRequest()
        {
            if (closed)
                throw new ObjectDisposedException(GetType().Name);
            HttpRequestMessage message = ToRequestMessage();
            HttpResponseMessage responseMessage;
            try
            {
                HttpCompletionOption option = AllowReadStreamBuffering ? HttpCompletionOption.ResponseContentRead : HttpCompletionOption.ResponseHeadersRead;
                responseMessage = connection.GetClient().SendAsync(message, option).GetAwaiter().GetResult();
            }
            catch (TimeoutException ex)
            {
                message.Dispose();
                throw new HttpException("The request to " + message.RequestUri + " timed out.", ex);
            }
            catch (HttpRequestException ex)
            {
                message.Dispose();
                throw new HttpException(ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex);
            }
            return new HttpResponse(this, message, responseMessage);
        }

        public void Close()
        {
            if (!closed)
            {
                closed = true;
                if (body != null)
                {
                    ((RequestBodyStream)body).Release();
                    body = null;
                }
                if (fileBody != null)
                {
                    fileBody.Dispose();
                    fileBody = null;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// A stream over another that leaves it open when closed.
        /// </summary>
        private sealed class KeepOpenStream : Stream
        {
            private readonly Stream inner;

            public KeepOpenStream(Stream inner)
            {
                this.inner = inner;
            }

            public override bool CanRead => inner.CanRead;
            public override bool CanSeek => inner.CanSeek;
            public override bool CanWrite => inner.CanWrite;
            public override long Length => inner.Length;

            public override long Position
            {
                get { return inner.Position; }
                set { inner.Position = value; }
            }

            public override void Flush() => inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
            public override void SetLength(long value) => inner.SetLength(value);
            public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
        }

        /// <summary>
        /// The body buffer: callers close the stream they write, and the bytes stay until the request is sent.
        /// </summary>
        private sealed class RequestBodyStream : MemoryStream
        {
            protected override void Dispose(bool disposing)
            {
                // Closing the writer's stream keeps the bytes for sending.
            }

            public override void Close()
            {
            }

            internal void Release()
            {
                base.Dispose(true);
            }
        }
    }
}
