using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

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
            // With no directory address the lfdsaddress element is left out entirely, which is
            // what the "no STS URI" test relies on. A null realm still writes an empty lfdsrealm
            // element, because concatenating null gives "".
            properties = (lfdsAddress == null ? "" : "<lfdsaddress>" + lfdsAddress + "</lfdsaddress>") + "<lfdsrealm>" + lfdsRealm + "</lfdsrealm><name>lfs</name>";
            // Binding port 0 lets the system pick a free loopback port. The probe is stopped so
            // that HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end in "/". Only paths under /lf/ are answered.
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/lf/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and that ends the serving
                // thread.
                try { ctx = listener.GetContext(); } catch { return; }
                // The request body is read to the end before the reply, but its content is never
                // used.
                new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string body = "";
                // Every POST gets 201 and the session header, whatever its path. DELETE and any
                // other request get an empty 200.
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
                // The length is set before writing. An empty body goes out with length 0.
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
                    // Each connection carries exactly one command. A fresh server instance is made
                    // per command, up to `commands` of them, and disposed after its reply.
                    using (var pipe = new NamedPipeServerStream("Obnevio.WebtoolsAgent", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances))
                    {
                        // Set once the first instance exists, so the constructor can return before
                        // the control connects.
                        ready.Set();
                        pipe.WaitForConnection();
                        // Wire format: the command string, an Int32 pair count, then that many
                        // key/value strings. All strings are BinaryReader length-prefixed UTF-8.
                        var reader = new BinaryReader(pipe, Encoding.UTF8);
                        string command = reader.ReadString();
                        var request = new Dictionary<string, string>();
                        for (int count = reader.ReadInt32(); count > 0; count--)
                            request[reader.ReadString()] = reader.ReadString();
                        lock (Commands) Commands.Add(new KeyValuePair<string, Dictionary<string, string>>(command, request));
                        var writer = new BinaryWriter(pipe, Encoding.UTF8);
                        // Only GetCredentials gets the test's reply. Any other command is answered
                        // with a count of 0.
                        var answer = command == "GetCredentials" ? reply : new Dictionary<string, string>();
                        writer.Write(answer.Count);
                        foreach (var pair in answer) { writer.Write(pair.Key); writer.Write(pair.Value); }
                        writer.Flush();
                    }
                }
            }) { IsBackground = true }.Start();
            // Waits at most 5 s. If the pipe is not up by then, it returns anyway.
            ready.WaitOne(5000);
        }

        /// <summary>A session token as the agent keeps one: base64 of the GZip of "SAML2.0 " and the token.</summary>
        public static string SessionToken(string saml)
        {
            var buffer = new MemoryStream();
            // leaveOpen keeps the buffer readable. Disposing the GZip stream writes its trailer
            // before ToArray.
            using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
            {
                // A newline follows the token, so the compressed text is "SAML2.0 ", the token and
                // "\n".
                byte[] text = Encoding.UTF8.GetBytes("SAML2.0 " + saml + "\n");
                zip.Write(text, 0, text.Length);
            }
            return Convert.ToBase64String(buffer.ToArray());
        }
    }

    /// <summary>
    /// The Webtools Agent (Obnevio.WebtoolsAgent.exe) as its program runs, with the extensions in its folder (the login cache,
    /// stubs/LoginCache). Its settings, in a registry of its own (MONO_REGISTRY_PATH), allow this test
    /// program as a client of its pipe. It is killed at the end.
    /// </summary>
    sealed class WebtoolsAgent : IDisposable
    {
        /// <summary>
        /// A fresh folder per instance, deleted in Dispose.
        /// </summary>
        private readonly string registry = Path.Combine(Path.GetTempPath(), "agent-registry-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;

        public WebtoolsAgent()
        {
            // The Mono file registry layout: a key is a folder, and its values live in values.xml.
            string allowList = Path.Combine(registry, "LocalMachine", "software", "obnevio", "webtools agent", "client allow list");
            Directory.CreateDirectory(allowList);
            // The allowed client is named by this test process's full executable path, with the
            // value "1".
            new XElement("values", new XElement("value", new XAttribute("name", Process.GetCurrentProcess().MainModule.FileName), new XAttribute("type", "string"), "1"))
                .Save(Path.Combine(allowList, "values.xml"));
            string root = Path.GetDirectoryName(typeof(WebtoolsAgent).Assembly.Location);
            // Walks up to the folder holding Obnevio.sln. Reaching the root without finding it
            // ends in an exception from Path.Combine(null, …).
            while (!File.Exists(Path.Combine(root, "Obnevio.sln")))
                root = Path.GetDirectoryName(root);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(root, "038_ObnevioWebtoolsAgent/bin/Debug/Obnevio.WebtoolsAgent.exe") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            var listening = new ManualResetEvent(false);
            process = Process.Start(start);
            // The handler is attached before BeginOutputReadLine, so no output line is missed.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("Listening on pipe")) listening.Set(); };
            process.BeginOutputReadLine();
            // Waits up to 30 s. If "Listening on pipe" never appears, it goes on without error.
            listening.WaitOne(30000);
        }

        public void Dispose()
        {
            // InvalidOperationException means the process had already exited.
            try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
            Directory.Delete(registry, true);
        }
    }
}
