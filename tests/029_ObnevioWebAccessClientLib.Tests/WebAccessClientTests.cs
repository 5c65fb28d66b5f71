using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using Xunit;

/// <summary>
/// Plays the OfficeIntegrationService on 127.0.0.1 (a free port): records each SOAP request and
/// answers with the result element the test hands back for it.
/// </summary>
sealed class SoapService : IDisposable
{
    /// <summary>
    /// The SOAPAction header is this namespace followed by the method name, which is why tests
    /// compare request keys with Ns + "Login".
    /// </summary>
    public const string Ns = "http://www.obnevio.com/webservices/webaccess8/";
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    readonly HttpListener listener = new HttpListener();
    readonly Func<string, XElement, string> answer;
    public readonly List<KeyValuePair<string, XElement>> Requests = new List<KeyValuePair<string, XElement>>();
    public readonly string Url;

    public SoapService(Func<string, XElement, string> answer)
    {
        this.answer = answer;
        // Binding port 0 lets the system pick a free port. The probe is stopped so that
        // HttpListener can take the port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/WebAccess/App_Services/OfficeIntegrationService.asmx";
        // The prefix is the port's root, so the service's .asmx path and any other path are
        // answered.
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // A background thread, so a listener that was never disposed does not keep the test
        // process running.
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // Dispose closes the listener, which makes GetContext throw. That ends the loop.
            try { ctx = listener.GetContext(); } catch { return; }
            // The header arrives quoted. The method is the part after the last '/', e.g.
            // ".../webaccess8/Login" gives "Login".
            string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"');
            string method = action.Substring(action.LastIndexOf('/') + 1);
            XElement call;
            using (var reader = new StreamReader(ctx.Request.InputStream))
                call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
            // The list is filled on this thread. Tests read it only after the client call has
            // returned, because each call waits for its reply.
            lock (Requests) Requests.Add(new KeyValuePair<string, XElement>(action, call));
            // The test's answer goes unescaped inside <methodResult>, so it must be XML in the
            // service namespace.
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
                + "<" + method + "Response xmlns=\"" + Ns + "\"><" + method + "Result>" + answer(method, call) + "</" + method + "Result></" + method + "Response></soap:Body></soap:Envelope>";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    public static string Arg(XElement call, string name)
    {
        // Returns null when the argument element is absent.
        return (string)call.Element((XNamespace)Ns + name);
    }

    public void Dispose()
    {
        listener.Close();
    }
}

public class WebAccessClientTests
{
    static CommonRepository Repository(SoapService service, string sharingKey = null)
    {
        return new CommonRepository { Name = "Contracts", WAURL = service.Url, SharingKey = sharingKey };
    }

    [Fact]
    public void LoginSendsTheCredentialsAndTakesTheServerFromTheSession()
    {
        using (var service = new SoapService((m, c) => "<Success>true</Success><UserName>anna</UserName><ServerName>repo-host</ServerName><Port>8443</Port><CreateNewSession>true</CreateNewSession>"))
        {
            var repository = Repository(service);
            var client = new WebAccessClientLib(repository, true);
            // With autoAuth true but no sharing key, constructing the client sends nothing.
            Assert.Empty(service.Requests);

            client.Login("anna", "s3cret");

            var request = Assert.Single(service.Requests);
            Assert.Equal(SoapService.Ns + "Login", request.Key);
            Assert.Equal("Contracts", SoapService.Arg(request.Value, "repositoryName"));
            Assert.Equal("anna", SoapService.Arg(request.Value, "userName"));
            Assert.Equal("s3cret", SoapService.Arg(request.Value, "password"));
            Assert.True(client.Authenticated);
            // After Login, the server name, port and user name come from the reply and are written
            // into the repository.
            Assert.Equal("repo-host", repository.ServerName);
            Assert.Equal(8443, repository.Port);
            Assert.Equal("anna", repository.DefaultUserName);
            Assert.False(repository.UseWindows);
        }
    }

    [Fact]
    public void SharingKeySignsInWhenTheClientIsCreated()
    {
        using (var service = new SoapService((m, c) => "<Success>true</Success><UserName>guest</UserName><ServerName>repo-host</ServerName><Port>80</Port>"))
        {
            var repository = Repository(service, "KEY-42");
            var client = new WebAccessClientLib(repository, true);

            var request = Assert.Single(service.Requests);
            Assert.Equal(SoapService.Ns + "Authenticate", request.Key);
            Assert.Equal("Contracts", SoapService.Arg(request.Value, "repository"));
            // The sharing key is nested in the authOpt element, not sent as a direct argument.
            Assert.Equal("KEY-42", (string)request.Value.Element((XNamespace)SoapService.Ns + "authOpt").Element((XNamespace)SoapService.Ns + "SharingKey"));
            Assert.True(client.Authenticated);
            Assert.Equal("guest", repository.DefaultUserName);

            // without autoAuth the key is kept but nothing is sent
            new WebAccessClientLib(Repository(service, "KEY-42"), false);
            // Still exactly one request: the Authenticate call from the first client.
            Assert.Single(service.Requests);
        }
    }

    [Fact]
    public void AFailedReplyBecomesTheServersError()
    {
        using (var service = new SoapService((m, c) => "<Success>false</Success><Error><Message>Entry not found.</Message><ErrorCode>9013</ErrorCode><Callstack /></Error>"))
        {
            var client = new WebAccessClientLib(Repository(service), false);

            var error = Assert.Throws<CommonLFException>(() => client.GetEntry(77));

            Assert.Equal(9013, error.ErrorCode);
            Assert.Equal("Entry not found.", error.Message);
            // The entry id is sent as the text "77".
            Assert.Equal("77", SoapService.Arg(service.Requests.Single().Value, "entryId"));
            // the connection check reports the failure instead of throwing
            Assert.False(client.IsConnectionAvailable());
        }
    }

    [Fact]
    public void ListingAsksForTheColumnsAndConvertsEachEntry()
    {
        // The test expects Flags 18 to map to IsVersioned | IsDocument and 8 to IsFolder. The
        // second entry has no path, template or columns.
        string listing = "<Success>true</Success><Results>"
            + "<OPEntryListing><Id>12</Id><Path>\\Contracts\\Lease.docx</Path><DisplayName>Lease</DisplayName><Flags>18</Flags><Extension>docx</Extension><Template>Contract</Template><TemplateId>3</TemplateId>"
            + "<Columns><OPColumnValue><Code>name</Code><StringValue>Lease</StringValue></OPColumnValue></Columns></OPEntryListing>"
            + "<OPEntryListing><Id>13</Id><DisplayName>Old</DisplayName><Flags>8</Flags></OPEntryListing></Results>";
        using (var service = new SoapService((m, c) => listing))
        {
            var client = new WebAccessClientLib(Repository(service), false);

            var items = client.GetEntryListing(1, new[] { "name", "modified" }).ToList();

            var columns = service.Requests.Single().Value.Element((XNamespace)SoapService.Ns + "columns").Elements().Select(e => e.Value);
            Assert.Equal(new[] { "name", "modified" }, columns);
            Assert.Equal(new[] { 12, 13 }, items.Select(i => i.Id));
            Assert.Equal(CommonEntryFlags.IsVersioned | CommonEntryFlags.IsDocument, items[0].Flags);
            Assert.True(items[0].IsWeb);
            Assert.Equal(3, items[0].TemplateId);
            Assert.Equal("Lease", items[0].Columns.Single(col => col.Code == "name").StringValue);
            Assert.Equal(CommonEntryFlags.IsFolder, items[1].Flags);
        }
    }

    [Fact]
    public void ImportFileSendsTwoMegabyteChunksJoinedByTheFileToken()
    {
        int call = 0;
        // Each reply carries a distinct token (tok-1, tok-2), so the test can tell which reply's
        // token a later chunk carries.
        using (var service = new SoapService((m, c) => "<Success>true</Success><FileToken>tok-" + (++call) + "</FileToken>"))
        {
            string path = Path.GetTempFileName();
            try
            {
                // 2 MiB plus 10 bytes, with byte i holding i mod 256. That gives one full chunk of
                // 2097152 bytes and a second of 10, each checkable by offset.
                File.WriteAllBytes(path, Enumerable.Range(0, 2097152 + 10).Select(i => (byte)i).ToArray());
                var client = new WebAccessClientLib(Repository(service), false);

                client.ImportFile("imp-1", path, "scan.tif");

                Assert.Equal(2, service.Requests.Count);
                XNamespace ns = SoapService.Ns;
                var first = service.Requests[0].Value.Element(ns + "importData");
                var second = service.Requests[1].Value.Element(ns + "importData");
                Assert.Equal(SoapService.Ns + "ImportFile", service.Requests[0].Key);
                Assert.Equal("imp-1", (string)first.Element(ns + "ImportToken"));
                Assert.Equal("scan.tif", (string)first.Element(ns + "FileName"));
                Assert.Equal("2097152", (string)first.Element(ns + "DataLength"));
                Assert.Equal("true", (string)first.Element(ns + "HasMoreData"));
                // The first chunk has no file token. Every later chunk carries the token from the
                // previous reply.
                Assert.Null(first.Element(ns + "FileToken"));
                Assert.Equal("10", (string)second.Element(ns + "DataLength"));
                Assert.Equal("false", (string)second.Element(ns + "HasMoreData"));
                Assert.Equal("tok-1", (string)second.Element(ns + "FileToken"));
                byte[] data = Convert.FromBase64String((string)second.Element(ns + "Data"));
                // The second chunk starts at offset 2097152, so its bytes continue the i mod 256
                // pattern from there.
                Assert.Equal(Enumerable.Range(2097152, 10).Select(i => (byte)i), data.Take(10));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
