using System;
using System.Collections;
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
    /// answers it with a file token, or, when it is made refusing, with the service's error.
    /// </summary>
    sealed class ImportService : IDisposable
    {
        public const string Ns = "http://www.obnevio.com/webservices/webaccess8/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener listener = new HttpListener();
        public readonly List<XElement> Chunks = new List<XElement>();
        public readonly string WAUrl;
        private readonly string refusal;

        public ImportService(string refusal = null)
        {
            this.refusal = refusal;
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
                try { ctx = listener.GetContext(); } catch { return; }
                XElement call;
                using (var reader = new StreamReader(ctx.Request.InputStream))
                    call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
                int n;
                lock (Chunks) { Chunks.Add(call); n = Chunks.Count; }
                string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<ImportFileResponse xmlns=\"" + Ns + "\"><ImportFileResult>"
                    + (refusal == null ? "<Success>true</Success><FileToken>ft" + n + "</FileToken>" : "<Success>false</Success><Error><Message>" + refusal + "</Message><ErrorCode>9013</ErrorCode></Error>")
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
        /// Posts a JSON object of string values and reads the JSON answer (as the XML that the
        /// framework's JSON reader makes of it).
        /// </summary>
        private static XElement Send(int port, string name, Dictionary<string, string> request)
        {
            string json = "{" + string.Join(",", request.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
            using (var client = new WebClient())
            {
                byte[] answer = client.UploadData("http://127.0.0.1:" + port + "/OfficeAddinMonitor/" + name, Encoding.UTF8.GetBytes(json));
                return XElement.Load(JsonReaderWriterFactory.CreateJsonReader(answer, new System.Xml.XmlDictionaryReaderQuotas()));
            }
        }

        /// <summary>
        /// Queues one file under a new operation id, as the plug-in's side does, starts the import
        /// over the monitor's JSON start, plays the plug-in's answer and waits for the import's status
        /// (kept under its token) to finish.
        /// </summary>
        private static Dictionary<string, object> Import(string waUrl, string file)
        {
            int port = FreePort();
            HttpListener monitor = Program.Start(port);
            new Thread(() => Program.Serve(monitor)) { IsBackground = true }.Start();
            try
            {
                string opid = Guid.NewGuid().ToString();
                string token = Guid.NewGuid().ToString();
                var queued = new Dictionary<string, object> { { "files", new ArrayList { file } }, { "names", new ArrayList { "mail.msg" } } };
                DataStore.SetObject(opid, queued);
                var request = new Dictionary<string, string> { { "opid", opid }, { "token", token }, { "repository", "Contracts" }, { "waurl", waUrl } };

                var status = Send(port, "startImport", request);
                Assert.Equal("mail.msg", (string)status.Element("filename"));
                Assert.False((bool)status.Element("finished"));
                Assert.Equal(token, ((Dictionary<string, object>)DataStore.GetObject(opid))["importtoken"]);

                // The plug-in's side, woken on the operation id, hands its files back under it and
                // signals the import token.
                DataStore.SetObject(opid, queued);
                OperationSynchronizer.Notify(token);
                var current = (Dictionary<string, object>)DataStore.GetObject(token);
                for (int i = 0; i < 200 && !(bool)current["finished"]; i++)
                {
                    Thread.Sleep(100);
                    current = (Dictionary<string, object>)DataStore.GetObject(token);
                }
                return current;
            }
            finally
            {
                monitor.Close();
            }
        }

        [Fact]
        public void StartImport_UploadsTheQueuedFileInChunks_ToTheOfficeIntegrationService_AndDeletesIt()
        {
            string file = Path.GetTempFileName();
            var content = new byte[200000];
            new Random(16).NextBytes(content);
            File.WriteAllBytes(file, content);
            using (var service = new ImportService())
            {
                var status = Import(service.WAUrl, file);

                Assert.Equal(true, status["finished"]);
                Assert.Equal(100, status["percentage"]);
                Assert.False(status.ContainsKey("error"));
                Assert.False(File.Exists(file));
                XNamespace ns = ImportService.Ns;
                Assert.Equal(2, service.Chunks.Count);
                Assert.All(service.Chunks, c => Assert.Equal("ImportFile", c.Name.LocalName));
                Assert.All(service.Chunks, c => Assert.Equal("Contracts", (string)c.Element(ns + "repositoryName")));
                var data = service.Chunks.Select(c => c.Element(ns + "importData")).ToList();
                Assert.Equal(new[] { "131072", (200000 - 131072).ToString() }, data.Select(d => (string)d.Element(ns + "DataLength")));
                Assert.Equal(new[] { "true", "false" }, data.Select(d => (string)d.Element(ns + "HasMoreData")));
                Assert.Equal("ft1", (string)data[1].Element(ns + "FileToken"));
                Assert.Equal("mail.msg", (string)data[0].Element(ns + "FileName"));
                byte[] sent = Convert.FromBase64String((string)data[0].Element(ns + "Data")).Take(131072)
                    .Concat(Convert.FromBase64String((string)data[1].Element(ns + "Data")).Take(200000 - 131072)).ToArray();
                Assert.Equal(content, sent);
            }
        }

        [Fact]
        public void StartImport_WhenTheServiceRefusesAChunk_FinishesWithItsError_SendsNoMore_AndStillDeletesTheFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[200000]);
            using (var service = new ImportService("Access denied."))
            {
                var status = Import(service.WAUrl, file);

                Assert.Equal(true, status["finished"]);
                Assert.Equal("Access denied.", status["error"]);
                Assert.Single(service.Chunks);
                Assert.False(File.Exists(file));
            }
        }
    }
}
