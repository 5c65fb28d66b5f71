// Stand-in for the cloud sign-in service (ACS) that LFLoginControl and Obnevio.Capture.Login's sign-in dialog sign
// in through. A plain stand-in, no identity service: it checks no password and signs no token. Its
// embedded sign-in page is shown in the browser, here the browser stand-in (stubs/WebView2), which
// fetches no page, so the page's script is played by the browser's host; the service's part is here:
//   POST /Embedded               the user signs in (form: username): a new session key, and what the
//                                page's callback then holds (JSON: sessionKey, customerID, username,
//                                serviceEndpoints with the "lfs" repositories, "acs" and "signOut")
//   GET  /acs/GetSecurityToken   the SAML token of a session (header X-Lf-Acs-SessionKey), as JSON
//                                TokenType and Token; 401 for a key it did not give
// The client reaches the service as https://<host>/ on port 443 (accounts.<domain>, the sign-in host):
// this process listens on a loopback port as the client's web proxy, takes each HTTP CONNECT tunnel
// and answers in it itself, over TLS with the certificate it is given.
// Start: mono CloudSignIn.exe --port N --certificate cert.pfx --password P --domain cloud.example
//          --customer ID --repositories "id=Display name=https://repository.uri/;..."
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace CloudSignIn
{
    public static class CloudSignInService
    {
        private static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        private static readonly Dictionary<string, object> Repositories = new Dictionary<string, object>();
        private static X509Certificate2 certificate;
        private static string domain;
        private static string customer;

        public static void Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i].TrimStart('-')] = args[i + 1];
            certificate = new X509Certificate2(options["certificate"], options.ContainsKey("password") ? options["password"] : null);
            domain = options["domain"];
            customer = options["customer"];
            foreach (string repository in (options.ContainsKey("repositories") ? options["repositories"] : "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = repository.Split(new[] { '=' }, 3);
                Repositories[parts[0]] = new Dictionary<string, object> { { "display_name", parts[1] }, { "uri", parts[2] } };
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(options["port"]));
            listener.Start();
            Console.WriteLine("Cloud sign-in stand-in for {0}: web proxy at 127.0.0.1:{1}", domain, options["port"]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Tunnel(client));
            }
        }

        /// <summary>Takes a CONNECT to port 443 and answers the one request that comes through it.</summary>
        private static void Tunnel(TcpClient client)
        {
            using (client)
            using (NetworkStream network = client.GetStream())
            {
                try
                {
                    string[] connect = ReadHead(network)[0].Split(' ');
                    if (connect[0] != "CONNECT" || !connect[1].EndsWith(":443"))
                    {
                        Write(network, "HTTP/1.1 405 Method Not Allowed\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        return;
                    }
                    Write(network, "HTTP/1.1 200 Connection established\r\n\r\n");
                    using (SslStream tls = new SslStream(network))
                    {
                        tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                        Answer(tls);
                    }
                }
                catch (Exception e) when (e is IOException || e is AuthenticationException)
                {
                    Console.Error.WriteLine(e.Message);
                }
            }
        }

        private static void Answer(Stream stream)
        {
            List<string> head = ReadHead(stream);
            string[] requestLine = head[0].Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in head.GetRange(1, head.Count - 1))
                headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
            byte[] body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
            for (int read = 0; read < body.Length; )
                read += stream.Read(body, read, body.Length - read);
            string path = requestLine[1].Split('?')[0];

            int status = 404;
            object answer = null;
            if (requestLine[0] == "POST" && path == "/Embedded")
            {
                string user = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))["username"];
                if (string.IsNullOrEmpty(user))
                {
                    status = 400;
                }
                else
                {
                    string sessionKey = Guid.NewGuid().ToString("N");
                    lock (Sessions)
                        Sessions[sessionKey] = user;
                    status = 200;
                    answer = new Dictionary<string, object>
                    {
                        { "sessionKey", sessionKey }, { "customerID", customer }, { "username", user },
                        { "serviceEndpoints", new Dictionary<string, object> { { "lfs", Repositories }, { "acs", "https://accounts." + domain + "/acs" }, { "signOut", "https://accounts." + domain + "/signout" } } },
                    };
                }
            }
            else if (requestLine[0] == "GET" && path == "/acs/GetSecurityToken")
            {
                string user;
                lock (Sessions)
                    Sessions.TryGetValue(headers.ContainsKey("X-Lf-Acs-SessionKey") ? headers["X-Lf-Acs-SessionKey"] : "", out user);
                status = user == null ? 401 : 200;
                if (user != null)
                    answer = new Dictionary<string, object> { { "TokenType", "SAML2.0" }, { "Token", SamlToken(user) } };
            }
            byte[] content = Encoding.UTF8.GetBytes(answer == null ? "" : new JavaScriptSerializer().Serialize(answer));
            Write(stream, "HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        /// <summary>An unsigned SAML assertion for the user, with the claims the sign-in controls read.</summary>
        private static string SamlToken(string user)
        {
            string name = System.Security.SecurityElement.Escape(user);
            return "<Assertion xmlns=\"urn:oasis:names:tc:SAML:2.0:assertion\" Version=\"2.0\" ID=\"_" + Guid.NewGuid().ToString("N") + "\" IssueInstant=\"" + DateTime.UtcNow.ToString("s") + "Z\">"
                + "<Issuer>https://accounts." + domain + "/acs</Issuer><Subject><NameID>" + name + "</NameID></Subject><AttributeStatement>"
                + "<Attribute Name=\"http://obnevio.com/identity/claims/catalyst/username\"><AttributeValue>" + name + "</AttributeValue></Attribute>"
                + "</AttributeStatement></Assertion>";
        }

        /// <summary>The request line and header lines, read up to the empty line and no further.</summary>
        private static List<string> ReadHead(Stream stream)
        {
            List<string> lines = new List<string>();
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0; b = stream.ReadByte())
            {
                if (b != '\n')
                {
                    if (b != '\r')
                        line.Append((char)b);
                    continue;
                }
                if (line.Length == 0)
                    return lines;
                lines.Add(line.ToString());
                line.Clear();
            }
            throw new IOException("The connection closed before the request's head ended.");
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
