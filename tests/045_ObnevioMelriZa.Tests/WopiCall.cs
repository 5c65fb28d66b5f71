using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Tests
{
    /// <summary>
    /// One WOPI call as ASP.NET would hand it to a handler: an HttpContext over an in-memory
    /// worker request that records the status, headers and body the handler sends.
    /// </summary>
    internal class WopiCall : HttpWorkerRequest
    {
        private readonly string _method;
        private readonly Uri _url;
        private readonly Dictionary<string, string> _headers;
        private readonly byte[] _body;
        private readonly MemoryStream _responseBody = new MemoryStream();

        public int Status { get; private set; }
        public NameValueCollection ResponseHeaders { get; } = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        public byte[] ResponseBody => _responseBody.ToArray();
        public string ResponseText => Encoding.UTF8.GetString(ResponseBody);

        private WopiCall(string method, string url, Dictionary<string, string> headers, byte[] body)
        {
            _method = method;
            _url = new Uri(url);
            _headers = headers ?? new Dictionary<string, string>();
            _body = body ?? new byte[0];
            // Content-Length is declared for any body, and for a POST even when empty (as 0).
            if (_body.Length > 0 || method == "POST")
            {
                _headers["Content-Length"] = _body.Length.ToString();
            }
        }

        public static async Task<WopiCall> RunAsync(HttpTaskAsyncHandler handler, string method, string url, Dictionary<string, string> headers = null, byte[] body = null)
        {
            var call = new WopiCall(method, url, headers, body);
            var context = new HttpContext(call);
            await handler.ProcessRequestAsync(context);
            // Status and headers are copied from the response object, since the handler sets them
            // there.
            call.Status = context.Response.StatusCode;
            foreach (string key in context.Response.Headers.AllKeys)
            {
                call.ResponseHeaders[key] = context.Response.Headers[key];
            }
            // The body stays buffered until Flush, which writes it through SendResponseFromMemory.
            // Without the flush ResponseBody would be empty.
            context.Response.Flush();
            return call;
        }

        public override string GetHttpVerbName() => _method;
        // HTTP/1.0 keeps the response body unchunked.
        public override string GetHttpVersion() => "HTTP/1.0";
        public override string GetUriPath() => _url.AbsolutePath;
        public override string GetQueryString() => _url.Query.TrimStart('?');
        public override string GetRawUrl() => _url.PathAndQuery;
        public override string GetLocalAddress() => "127.0.0.1";
        public override int GetLocalPort() => _url.Port;
        public override string GetServerName() => _url.Host;
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetRemotePort() => 50000;
        public override string GetFilePath() => _url.AbsolutePath;
        public override string GetAppPath() => "/";

        /// <summary>
        /// Known headers are looked up by their standard name. The caller's dictionary compares
        /// keys case-sensitively, so keys need that exact casing, e.g. "Content-Length".
        /// </summary>
        public override string GetKnownRequestHeader(int index)
        {
            string name = GetKnownRequestHeaderName(index);
            return _headers.TryGetValue(name, out string value) ? value : null;
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return _headers.TryGetValue(name, out string value) ? value : null;
        }

        /// <summary>
        /// Only headers without a known-header index are reported here.
        /// </summary>
        public override string[][] GetUnknownRequestHeaders()
        {
            return _headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0)
                .Select(h => new[] { h.Key, h.Value }).ToArray();
        }

        /// <summary>
        /// The whole body is preloaded, so ReadEntityBody has nothing left and returns 0.
        /// </summary>
        public override byte[] GetPreloadedEntityBody() => _body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int GetTotalEntityBodyLength() => _body.Length;
        public override int GetPreloadedEntityBodyLength() => _body.Length;
        public override int ReadEntityBody(byte[] buffer, int size) => 0;

        public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;
        /// <summary>
        /// Recorded under the standard name. ResponseHeaders ignores case on lookup.
        /// </summary>
        public override void SendKnownResponseHeader(int index, string value) => ResponseHeaders[GetKnownResponseHeaderName(index)] = value;
        public override void SendUnknownResponseHeader(string name, string value) => ResponseHeaders[name] = value;
        public override void SendResponseFromMemory(byte[] data, int length) => _responseBody.Write(data, 0, length);
        /// <summary>
        /// Only in-memory responses are captured. A handler sending a file would throw.
        /// </summary>
        public override void SendResponseFromFile(string filename, long offset, long length) => throw new NotSupportedException();
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) => throw new NotSupportedException();
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { }
    }
}
