// Stand-in for Office Online Server, the WOPI client that Obnevio.OfficeAppsAPI opens documents in.
// It serves its discovery document (discovery.xml beside the exe) at /hosting/discovery and
// /hosting/Discovery.ashx, and answers the action pages that the discovery document names: an action
// page reads WOPISrc, sc and access_token as the host page posts them, calls the host's CheckFileInfo
// (GET {WOPISrc}?access_token=...) and GetFile (GET {WOPISrc}/contents) and shows the answers, the file
// as text. The page of an edit action holds that text in a form; posting it to /save saves it the way
// Office does: Lock, PutFile and Unlock on the host. It renders no document and signs no request.
// Start: mono stubs/OfficeOnline/bin/Debug/OfficeOnline.exe [--port 8091]
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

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
                else if (path.Equals("/save", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
                {
                    Write(context.Response, 200, "text/html; charset=utf-8", await SaveAsync(await ReadFormAsync(context.Request)));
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

        private static async Task<NameValueCollection> ReadFormAsync(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
            {
                return new NameValueCollection();
            }
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(await reader.ReadToEndAsync());
            }
        }

        private static async Task<string> ActionPageAsync(HttpListenerRequest request)
        {
            NameValueCollection form = await ReadFormAsync(request);
            string wopiSrc = request.QueryString["WOPISrc"];
            // The access_token_ttl the host posts is never read, so a token's expiry does not end
            // the session here the way it does in Office Online.
            string accessToken = form["access_token"] ?? request.QueryString["access_token"];
            string answer = await WopiAsync(HttpMethod.Get, wopiSrc, accessToken, null, null, null, request.QueryString["sc"]);
            string contents = await WopiAsync(HttpMethod.Get, wopiSrc + "/contents", accessToken, null, null, null, request.QueryString["sc"]);
            string file = contents.Substring(contents.IndexOf('\n') + 1);

            string page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>Office Online</title></head><body>"
                + "<h1>Office Online stand-in</h1>"
                + "<p>Action page: " + HttpUtility.HtmlEncode(request.Url.AbsolutePath) + " (" + ActionName(request.Url) + ")</p>"
                + "<p>WOPISrc: " + HttpUtility.HtmlEncode(wopiSrc) + "</p>"
                + "<p>CheckFileInfo:</p><pre id=\"CheckFileInfo\">" + HttpUtility.HtmlEncode(answer) + "</pre>";
            // The edit form is offered whatever CheckFileInfo says in UserCanWrite, whereas Office
            // Online opens the file read-only when that is false.
            if (ActionName(request.Url).StartsWith("edit", StringComparison.Ordinal) && contents.StartsWith("200 "))
            {
                return page + "<form id=\"editor\" method=\"post\" action=\"/save\">"
                    + "<input type=\"hidden\" name=\"WOPISrc\" value=\"" + HttpUtility.HtmlAttributeEncode(wopiSrc) + "\" />"
                    + "<input type=\"hidden\" name=\"access_token\" value=\"" + HttpUtility.HtmlAttributeEncode(accessToken) + "\" />"
                    + "<textarea name=\"text\" rows=\"20\" cols=\"80\">" + HttpUtility.HtmlEncode(file) + "</textarea>"
                    + "<input type=\"submit\" value=\"Save\" /></form></body></html>";
            }
            return page + "<p>GetFile:</p><pre id=\"GetFile\">" + HttpUtility.HtmlEncode(contents) + "</pre></body></html>";
        }

        /// <summary>The name of the discovery action whose address the page was opened at (edit=1 and the like told apart).</summary>
        private static string ActionName(Uri url)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(url.Query);
            return XDocument.Parse(_discoveryXml).Descendants("action")
                .Select(action => new { Name = (string)action.Attribute("name"), Url = new Uri(Regex.Replace((string)action.Attribute("urlsrc"), "<[^>]*>", "")) })
                .Where(action => action.Url.AbsolutePath.Equals(url.AbsolutePath, StringComparison.OrdinalIgnoreCase))
                .Select(action => new { action.Name, Literals = HttpUtility.ParseQueryString(action.Url.Query) })
                .Where(action => action.Literals.AllKeys.Where(key => key != null).All(key => query[key] == action.Literals[key]))
                .OrderByDescending(action => action.Literals.Count)
                .Select(action => action.Name).FirstOrDefault() ?? "";
        }

        /// <summary>Saves the edited text as Office does: locks the file, puts the contents under the lock, unlocks it.</summary>
        private static async Task<string> SaveAsync(NameValueCollection form)
        {
            string wopiSrc = form["WOPISrc"];
            // A new lock is taken for each save and released straight after it, whereas Office
            // Online holds one lock, refreshed, for the whole editing session.
            string lockId = Guid.NewGuid().ToString();
            string answer = await WopiAsync(HttpMethod.Post, wopiSrc, form["access_token"], "LOCK", lockId, null, null);
            if (answer.StartsWith("200 "))
            {
                answer += "\n" + await WopiAsync(HttpMethod.Post, wopiSrc + "/contents", form["access_token"], "PUT", lockId, Encoding.UTF8.GetBytes(form["text"] ?? ""), null);
                answer += "\n" + await WopiAsync(HttpMethod.Post, wopiSrc, form["access_token"], "UNLOCK", lockId, null, null);
            }
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>Office Online</title></head><body>"
                + "<h1>Office Online stand-in</h1><p>Saved to " + HttpUtility.HtmlEncode(wopiSrc) + ":</p><pre id=\"Save\">" + HttpUtility.HtmlEncode(answer) + "</pre></body></html>";
        }

        /// <summary>One WOPI call to the host; the answer is its status line and body.</summary>
        private static async Task<string> WopiAsync(HttpMethod method, string url, string accessToken, string wopiOverride, string lockId, byte[] body, string sessionContext)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, url + "?access_token=" + Uri.EscapeDataString(accessToken ?? "")))
            {
                if (!string.IsNullOrEmpty(sessionContext))
                {
                    request.Headers.Add("X-WOPI-SessionContext", sessionContext);
                }
                if (wopiOverride != null)
                {
                    request.Headers.Add("X-WOPI-Override", wopiOverride);
                    request.Headers.Add("X-WOPI-Lock", lockId);
                }
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                }
                using (HttpResponseMessage response = await Client.SendAsync(request))
                {
                    return (int)response.StatusCode + " " + response.ReasonPhrase + "\n" + await response.Content.ReadAsStringAsync();
                }
            }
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
