using System;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// A connection to one HTTP server (host, port, TLS or not). Requests made from it share one
    /// System.Net.Http client, with the per-request timeout of <see cref="TimeoutHandler"/> and the
    /// certificate check of <see cref="HttpSessionServerCertificateValidation"/>.
    /// </summary>
    public class HttpConnection : IDisposable
    {
        private System.Net.Http.HttpClient client;
        private HttpClientHandler handler;
        private string server = "localhost";
        private int port = -1;
        private bool isSecure;

        /// <summary>Host name of the server.</summary>
        public string Server
        {
            get { return server; }
            set { server = value; Reset(); }
        }

        /// <summary>Port of the server; a negative value means the default port of the scheme.</summary>
        public int Port
        {
            get { return port < 0 ? (isSecure ? 443 : 80) : port; }
            set { port = value; Reset(); }
        }

        /// <summary>Whether requests go over TLS (https).</summary>
        public bool IsSecure
        {
            get { return isSecure; }
            set { isSecure = value; Reset(); }
        }

        /// <summary>Credential sent with each request; null sends none.</summary>
        public HttpCredential Credential { get; set; }

        /// <summary>Whether the credentials of the running user answer the server's Negotiate/NTLM challenge.</summary>
        public bool UseDefaultCredentials
        {
            get { return useDefaultCredentials; }
            set { useDefaultCredentials = value; Reset(); }
        }

        private bool useDefaultCredentials;

        /// <summary>User-Agent header of each request.</summary>
        public string UserAgent { get; set; } = "Obnevio.HttpClient";

        /// <summary>Time allowed for one request when the request sets none.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(900);

        /// <summary>Whether the connection is kept open between requests.</summary>
        public bool KeepAlive { get; set; } = true;

        /// <summary>Certificate of the server, once a TLS request has been made.</summary>
        public HttpCertificateInfo ServerCertificate { get; private set; }

        /// <summary>Base address, e.g. "https://host:443".</summary>
        public Uri BaseUri
        {
            get { return new UriBuilder(isSecure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, server, Port).Uri; }
        }

        /// <summary>
        /// Creates a request for a path relative to the server (e.g. "/lf/+LF/entry/1").
        /// </summary>
        public HttpRequest CreateRequest(Uri relativeUri)
        {
            if (relativeUri == null)
                throw new ArgumentNullException("relativeUri");
            return new HttpRequest(this, relativeUri);
        }

        /// <summary>
        /// Creates a request for a path relative to the server.
        /// </summary>
        public HttpRequest CreateRequest(string relativePath)
        {
            return CreateRequest(new Uri(relativePath, relativePath.StartsWith("/", StringComparison.Ordinal) ? UriKind.Relative : UriKind.RelativeOrAbsolute));
        }

        internal Uri MakeAbsolute(Uri uri)
        {
            // Mono reads a rooted path ("/lf/...") as an absolute file URI: only http(s) URIs are
            // taken as they are, anything else is a path on this connection's server.
            if (uri.IsAbsoluteUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return uri;
            return new Uri(BaseUri, uri.OriginalString);
        }

        internal System.Net.Http.HttpClient GetClient()
        {
            if (client == null)
            {
                handler = new HttpClientHandler();
                handler.AllowAutoRedirect = false;
                handler.UseCookies = false;
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                handler.UseDefaultCredentials = useDefaultCredentials;
                if (isSecure)
                {
                    handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                    {
                        if (certificate != null)
                            ServerCertificate = new HttpCertificateInfo(certificate.GetRawCertData());
                        return HttpSessionServerCertificateValidation.ServerCertificateCustomValidation(message, certificate, chain, errors);
                    };
                }
                TimeoutHandler timeoutHandler = new TimeoutHandler { InnerHandler = handler, DefaultTimeout = Timeout };
                client = new System.Net.Http.HttpClient(timeoutHandler, true);
                // The TimeoutHandler enforces each request's own timeout.
                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            }
            return client;
        }

        private void Reset()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
                handler = null;
            }
        }

        public void Close()
        {
            Reset();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
