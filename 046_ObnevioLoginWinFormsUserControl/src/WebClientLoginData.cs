using System;
using System.Collections.Specialized;
using System.Web;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// Login data for the web client, derived from a web client URL.
    /// </summary>
    public class WebClientLoginData
    {
        public WebClientLoginData() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientLoginData"/> class.
        /// </summary>
        /// <param name="waUrl">URL of the web client.
        /// Typically in the format http://server/weblink/Browse.aspx?repo=rep</param>
        public WebClientLoginData(string waUrl)
        {
            var uri = new Uri(waUrl, UriKind.Absolute);
            var urlPortSpec = uri.Port > 1 ? string.Format(":{0}", uri.Port) : "";

            NameValueCollection queryString = HttpUtility.ParseQueryString(uri.Query);
            RepositoryId = queryString.Get("repo");

            WebClientUri = new Uri($@"{uri.Scheme}://{uri.Host}{urlPortSpec}/{uri.Segments[1]}");

            // Joining every segment rebuilds the full path without the query string.
            WebClientOfficeIntegrationServiceUri = new Uri($@"{uri.Scheme}://{uri.Host}{urlPortSpec}{string.Join("", uri.Segments)}");


            // RepositoryId is inserted unescaped; a missing repo parameter gives "repo=".
            WebClientEmbeddedLoginUri = new Uri($@"{WebClientUri.AbsoluteUri}Browse.aspx?repo={RepositoryId}");
        }

        public Uri WebClientOfficeIntegrationServiceUri { get; set; }

        public Uri WebClientUri { get; set; }

        public Uri WebClientEmbeddedLoginUri { get; set; }

        public string RepositoryId { get; set; }
        public string SharingKey { get; set; }
        public Exception LoginError { get; set; }
    }
}
