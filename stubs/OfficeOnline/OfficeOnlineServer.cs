// Stand-in for Office Online Server, the WOPI client that 047 (Obnevio.OfficeAppsAPI) opens documents in.
// It serves its discovery document (discovery.xml beside the exe) at /hosting/discovery and
// /hosting/Discovery.ashx, and answers the action pages that the discovery document names: an action
// page reads WOPISrc, sc and access_token as the host page posts them, calls the host's CheckFileInfo
// (GET {WOPISrc}?access_token=...) and shows the answer. It renders no document and signs no request.
// Start: mono stubs/OfficeOnline/bin/Debug/OfficeOnline.exe [--port 8091]
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace OfficeOnline
{
    public static class OfficeOnlineServer
    {
        private const string DiscoveryBaseUrl = "http://127.0.0.1:8091";

        private static readonly HttpClient Client = new HttpClient();

        private static string _discoveryXml;

        public static void Main(string[] args)
        {
            int port = 8091;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }
            string baseUrl = "http://127.0.0.1:" + port;
            _discoveryXml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "discovery.xml")).Replace(DiscoveryBaseUrl, baseUrl);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine("Office Online stand-in listening on " + baseUrl);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => HandleAsync(context));
            }
        }

        private static async Task HandleAsync(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url);
            try
            {
                if (path.Equals("/hosting/discovery", StringComparison.OrdinalIgnoreCase)
                    || path.Equals("/hosting/discovery.ashx", StringComparison.OrdinalIgnoreCase))
                {
                    Write(context.Response, 200, "text/xml; charset=utf-8", _discoveryXml);
                }
                else if (!string.IsNullOrEmpty(context.Request.QueryString["WOPISrc"]))
                {
                    Write(context.Response, 200, "text/html; charset=utf-8", await ActionPageAsync(context.Request));
                }
                else
                {
                    Write(context.Response, 404, "text/plain", "Not found");
                }
            }
            catch (Exception ex)
            {
                Write(context.Response, 500, "text/plain", ex.ToString());
            }
        }

        private static async Task<string> ActionPageAsync(HttpListenerRequest request)
        {
            NameValueCollection form = new NameValueCollection();
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    form = HttpUtility.ParseQueryString(await reader.ReadToEndAsync());
                }
            }
            string wopiSrc = request.QueryString["WOPISrc"];
            string accessToken = form["access_token"] ?? request.QueryString["access_token"];
            string fileInfoUrl = wopiSrc + "?access_token=" + Uri.EscapeDataString(accessToken ?? "");

            string answer;
            using (HttpRequestMessage checkFileInfo = new HttpRequestMessage(HttpMethod.Get, fileInfoUrl))
            {
                if (!string.IsNullOrEmpty(request.QueryString["sc"]))
                {
                    checkFileInfo.Headers.Add("X-WOPI-SessionContext", request.QueryString["sc"]);
                }
                using (HttpResponseMessage response = await Client.SendAsync(checkFileInfo))
                {
                    answer = (int)response.StatusCode + " " + response.ReasonPhrase + "\n" + await response.Content.ReadAsStringAsync();
                }
            }

            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>Office Online</title></head><body>"
                + "<h1>Office Online stand-in</h1>"
                + "<p>Action page: " + HttpUtility.HtmlEncode(request.Url.AbsolutePath) + "</p>"
                + "<p>WOPISrc: " + HttpUtility.HtmlEncode(wopiSrc) + "</p>"
                + "<p>CheckFileInfo:</p><pre id=\"CheckFileInfo\">" + HttpUtility.HtmlEncode(answer) + "</pre>"
                + "</body></html>";
        }

        private static void Write(HttpListenerResponse response, int statusCode, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = statusCode;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
