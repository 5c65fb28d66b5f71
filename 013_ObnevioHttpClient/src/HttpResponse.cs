using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// The answer to an <see cref="HttpRequest"/>: status, headers and body stream.
    /// </summary>
    public class HttpResponse : IDisposable
    {
        private readonly HttpRequestMessage requestMessage;
        private readonly HttpResponseMessage responseMessage;
        private Stream responseStream;

        internal HttpResponse(HttpRequest request, HttpRequestMessage requestMessage, HttpResponseMessage responseMessage)
        {
            Request = request;
            this.requestMessage = requestMessage;
            this.responseMessage = responseMessage;
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, IEnumerable<string>> header in responseMessage.Headers)
                Headers[header.Key] = string.Join(", ", header.Value);
            if (responseMessage.Content != null)
            {
                foreach (KeyValuePair<string, IEnumerable<string>> header in responseMessage.Content.Headers)
                    Headers[header.Key] = string.Join(", ", header.Value);
            }
        }

        /// <summary>
        /// Creates a response from its parts (status, headers, body); used where a response
        /// arrives by another way than a request, e.g. inside a multipart body.
        /// </summary>
        public HttpResponse(HttpStatusCode statusCode, IDictionary<string, string> headers, Stream body)
        {
            responseMessage = new HttpResponseMessage(statusCode);
            Headers = new Dictionary<string, string>(headers ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
            responseStream = body ?? new MemoryStream(new byte[0], false);
        }

        /// <summary>The request this answers; null for a response made from its parts.</summary>
        public HttpRequest Request { get; private set; }

        /// <summary>HTTP status of the answer (values outside the framework enum, e.g. 207, are kept).</summary>
        public HttpStatus StatusCode
        {
            get { return responseMessage.StatusCode; }
        }

        /// <summary>Reason phrase of the status line.</summary>
        public string StatusDescription
        {
            get { return responseMessage.ReasonPhrase; }
        }

        /// <summary>Response headers by name (case-insensitive); repeated headers are joined by ", ".</summary>
        public Dictionary<string, string> Headers { get; private set; }

        /// <summary>Length of the body, or -1 when the server did not say.</summary>
        public long ContentLength
        {
            get
            {
                string value;
                long length;
                if (Headers.TryGetValue("Content-Length", out value) && long.TryParse(value, out length))
                    return length;
                return -1;
            }
        }

        /// <summary>Content-Type of the body, or an empty string.</summary>
        public string ContentType
        {
            get { return GetResponseHeader("Content-Type") ?? string.Empty; }
        }

        /// <summary>Value of one header, or null when the response has none.</summary>
        public string GetResponseHeader(string headerName)
        {
            string value;
            return Headers.TryGetValue(headerName, out value) ? value : null;
        }

        /// <summary>Stream of the body.</summary>
        public Stream GetResponseStream()
        {
            if (responseStream == null)
            {
                responseStream = responseMessage.Content != null
                    ? responseMessage.Content.ReadAsStreamAsync().GetAwaiter().GetResult()
                    : new MemoryStream(new byte[0], false);
            }
            return responseStream;
        }

        public void Close()
        {
            if (responseStream != null)
                responseStream.Dispose();
            responseMessage.Dispose();
            if (requestMessage != null)
                requestMessage.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
