using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Obnevio.LoginWinFormsUserControl.Tests
{
    /// <summary>
    /// Plays the repository server's server endpoint on 127.0.0.1: a server session
    /// (POST/DELETE /lf/+LF/sess) and the server's properties (GET /lf/+LF/server), with the
    /// directory address and realm the test gives.
    /// </summary>
    sealed class ServerProperties : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string properties;
        public readonly int Port;

        public ServerProperties(string lfdsAddress, string lfdsRealm)
        {
            properties = (lfdsAddress == null ? "" : "<lfdsaddress>" + lfdsAddress + "</lfdsaddress>") + "<lfdsrealm>" + lfdsRealm + "</lfdsrealm><name>lfs</name>";
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/lf/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string body = "";
                if (ctx.Request.HttpMethod == "POST")
                {
                    ctx.Response.StatusCode = 201;
                    ctx.Response.Headers["X-LF-Session"] = "server-session-1";
                }
                else if (ctx.Request.HttpMethod == "GET" && ctx.Request.Url.AbsolutePath == "/lf/+LF/server")
                {
                    body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><server xmlns=\"http://obnevio.com/namespaces/cr/\">" + properties + "</server>";
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }

    /// <summary>
    /// Plays the Webtools Agent's login cache on its pipe, in the agent's wire format: records each
    /// command and answers it with the reply the test gives.
    /// </summary>
    sealed class AgentLoginCache
    {
        public readonly List<KeyValuePair<string, Dictionary<string, string>>> Commands = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public AgentLoginCache(Dictionary<string, string> reply, int commands)
        {
            var ready = new ManualResetEvent(false);
            new Thread(() =>
            {
                for (int n = 0; n < commands; n++)
                {
                    using (var pipe = new NamedPipeServerStream("Obnevio.WebtoolsAgent", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances))
                    {
                        ready.Set();
                        pipe.WaitForConnection();
                        var reader = new BinaryReader(pipe, Encoding.UTF8);
                        string command = reader.ReadString();
                        var request = new Dictionary<string, string>();
                        for (int count = reader.ReadInt32(); count > 0; count--)
                            request[reader.ReadString()] = reader.ReadString();
                        lock (Commands) Commands.Add(new KeyValuePair<string, Dictionary<string, string>>(command, request));
                        var writer = new BinaryWriter(pipe, Encoding.UTF8);
                        var answer = command == "GetCredentials" ? reply : new Dictionary<string, string>();
                        writer.Write(answer.Count);
                        foreach (var pair in answer) { writer.Write(pair.Key); writer.Write(pair.Value); }
                        writer.Flush();
                    }
                }
            }) { IsBackground = true }.Start();
            ready.WaitOne(5000);
        }

        /// <summary>A session token as the agent keeps one: base64 of the GZip of "SAML2.0 " and the token.</summary>
        public static string SessionToken(string saml)
        {
            var buffer = new MemoryStream();
            using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
            {
                byte[] text = Encoding.UTF8.GetBytes("SAML2.0 " + saml + "\n");
                zip.Write(text, 0, text.Length);
            }
            return Convert.ToBase64String(buffer.ToArray());
        }
    }
}
