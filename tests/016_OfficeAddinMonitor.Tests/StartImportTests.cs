using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Xml.Linq;
using Xunit;

namespace OfficeAddinMonitor.Tests
{
    /// <summary>
    /// Plays the Web Access OfficeIntegrationService on 127.0.0.1: records each ImportFile chunk and
    /// answers it with a file token.
    /// </summary>
    sealed class ImportService : IDisposable
    {
        public const string Ns = "http://www.obnevio.com/webservices/webaccess8/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener listener = new HttpListener();
        public readonly List<XElement> Chunks = new List<XElement>();
        public readonly string WAUrl;

        public ImportService()
        {
            // The prefix ends with "/" as HttpListener requires. A fresh port is used for each
            // service.
            WAUrl = "http://127.0.0.1:" + StartImportTests.FreePort() + "/WebAccess/";
            listener.Prefixes.Add(WAUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener; the thread then ends.
                try { ctx = listener.GetContext(); } catch { return; }
                XElement call;
                using (var reader = new StreamReader(ctx.Request.InputStream))
                    call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
                int n;
                // Locked because the test thread reads Chunks. n counts from 1, so the first
                // chunk's answer carries file token ft1.
                lock (Chunks) { Chunks.Add(call); n = Chunks.Count; }
                string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<ImportFileResponse xmlns=\"" + Ns + "\"><ImportFileResult>"
                    + "<Success>true</Success><FileToken>ft" + n + "</FileToken>"
                    + "</ImportFileResult></ImportFileResponse></soap:Body></soap:Envelope>";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }

    public class StartImportTests
    {
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Posts a request's JSON to the monitor and reads the JSON answer (as the XML that the
        /// framework's JSON reader makes of it).
        /// </summary>
        private static XElement Send(int port, string name, string json)
        {
            using (var client = new WebClient())
            {
                byte[] answer = client.UploadData("http://127.0.0.1:" + port + "/OfficeAddinMonitor/" + name, Encoding.UTF8.GetBytes(json));
                // The framework's JSON reader turns the answer object into an element whose
                // children are named after its members, as in status.Element("finished").
                return XElement.Load(JsonReaderWriterFactory.CreateJsonReader(answer, new System.Xml.XmlDictionaryReaderQuotas()));
            }
        }

        private static string List(IEnumerable<string> values)
        {
            // Builds a JSON array of strings, e.g. ["a","b"].
            return "[" + string.Join(",", values.Select(v => "\"" + v + "\"")) + "]";
        }

        /// <summary>
        /// Runs an import through the monitor's requests: the plug-in's side queues the files under a
        /// new operation id and waits for the import token, the web client's side starts the import,
        /// the plug-in's side signals the token, and the import's status is asked for until it is
        /// finished; the last status is returned.
        /// </summary>
        internal static XElement Import(string waUrl, string repository, string token, string[] files, string[] names)
        {
            // Each import gets its own monitor on its own port.
            int port = FreePort();
            HttpListener monitor = Program.Start(port);
            new Thread(() => Program.Serve(monitor)) { IsBackground = true }.Start();
            try
            {
                string opid = Guid.NewGuid().ToString();
                XElement queued = null;
                // queueFiles answers only once the import token is known, so the plug-in's call
                // runs on its own thread. queued is read only after Join.
                var plugin = new Thread(() => queued = Send(port, "queueFiles", "{\"opid\":\"" + opid + "\",\"files\":" + List(files) + ",\"names\":" + List(names) + "}"));
                plugin.Start();
                // Waits up to 100 × 50 ms = 5 s until the queue is stored under opid, so that
                // startImport finds it.
                for (int i = 0; i < 100 && DataStore.GetObject(opid) == null; i++)
                    Thread.Sleep(50);

                // startImport answers at once with the first file's name, before the import has
                // finished.
                var status = Send(port, "startImport", "{\"opid\":\"" + opid + "\",\"token\":\"" + token + "\",\"repository\":\"" + repository + "\",\"waurl\":\"" + waUrl + "\"}");
                Assert.Equal(names[0], (string)status.Element("filename"));
                Assert.False((bool)status.Element("finished"));
                plugin.Join();
                Assert.Equal(token, (string)queued.Element("importtoken"));

                string byToken = "{\"token\":\"" + token + "\"}";
                Send(port, "signalImport", byToken);
                // Polls up to 200 × 100 ms = 20 s. The last status is returned even if it is still
                // unfinished.
                for (int i = 0; i < 200 && !(bool)status.Element("finished"); i++)
                {
                    Thread.Sleep(100);
                    status = Send(port, "importStatus", byToken);
                }
                return status;
            }
            finally
            {
                // Closed even when an assertion fails, so the port is freed.
                monitor.Close();
            }
        }

        [Fact]
        public void StartImport_UploadsTheQueuedFileInChunks_ToTheOfficeIntegrationService_AndDeletesIt()
        {
            string file = Path.GetTempFileName();
            // 200000 bytes from a fixed seed is more than one 131072-byte chunk. It goes out as
            // 131072 + 68928 bytes in two chunks.
            var content = new byte[200000];
            new Random(16).NextBytes(content);
            File.WriteAllBytes(file, content);
            using (var service = new ImportService())
            {
                var status = Import(service.WAUrl, "Contracts", Guid.NewGuid().ToString("N"), new[] { file }, new[] { "mail.msg" });

                Assert.True((bool)status.Element("finished"));
                Assert.Equal(100, (int)status.Element("percentage"));
                Assert.Null(status.Element("error"));
                Assert.False(File.Exists(file));
                XNamespace ns = ImportService.Ns;
                Assert.Equal(2, service.Chunks.Count);
                Assert.All(service.Chunks, c => Assert.Equal("ImportFile", c.Name.LocalName));
                Assert.All(service.Chunks, c => Assert.Equal("Contracts", (string)c.Element(ns + "repositoryName")));
                var data = service.Chunks.Select(c => c.Element(ns + "importData")).ToList();
                Assert.Equal(new[] { "131072", (200000 - 131072).ToString() }, data.Select(d => (string)d.Element(ns + "DataLength")));
                Assert.Equal(new[] { "true", "false" }, data.Select(d => (string)d.Element(ns + "HasMoreData")));
                // The second chunk carries the file token that the service returned for the first
                // one.
                Assert.Equal("ft1", (string)data[1].Element(ns + "FileToken"));
                Assert.Equal("mail.msg", (string)data[0].Element(ns + "FileName"));
                // Each decoded chunk is cut to its DataLength before the chunks are joined and
                // compared with the file.
                byte[] sent = Convert.FromBase64String((string)data[0].Element(ns + "Data")).Take(131072)
                    .Concat(Convert.FromBase64String((string)data[1].Element(ns + "Data")).Take(200000 - 131072)).ToArray();
                Assert.Equal(content, sent);
            }
        }
    }
}
