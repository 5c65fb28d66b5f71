using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Obnevio.Capture.Login.Tests
{
    /// <summary>
    /// Plays the repository server's server endpoint on 127.0.0.1: a server session
    /// (POST/DELETE /lf/+LF/sess) and the server's properties (GET /lf/+LF/server), with the
    /// directory address and realm the test gives, on the port it gives.
    /// </summary>
    sealed class ServerProperties : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string properties;
        public readonly int Port;

        public ServerProperties(string lfdsAddress, string lfdsRealm, int port)
        {
            // With a null directory address the lfdsaddress element is left out entirely. Realm
            // and name are always present.
            properties = (lfdsAddress == null ? "" : "<lfdsaddress>" + lfdsAddress + "</lfdsaddress>") + "<lfdsrealm>" + lfdsRealm + "</lfdsrealm><name>lfs</name>";
            Port = port;
            // One prefix covers every path under /lf/. HttpListener prefixes must end with a
            // slash.
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/lf/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and that ends this thread.
                try { ctx = listener.GetContext(); } catch { return; }
                // The request body is read in full and discarded.
                new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string body = "";
                // Any POST, whatever its path, is answered as a new session: 201 with a session
                // header. DELETE and other GETs get an empty 200.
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
}
