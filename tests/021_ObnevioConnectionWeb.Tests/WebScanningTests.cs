/*
 * Runs the web scanning connection against a real repository server process and checks what
 * reaches that server. ScanningServerProcess starts the server with its own port and data
 * directory, logs in over its REST interface and creates the fields, template and volume the tests
 * use. xUnit shares that one process across the tests of WebScanningTests, while tests that log in
 * themselves or add templates start a server of their own. Dialogs the connection opens are
 * answered by WinForms timers, and stored results are checked by reading the server's store.xml
 * and blob files directly. FormFieldProxy sits in front of a server to change and answer chosen
 * SOAP calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using BPApplication = Obnevio.BatchProcessor.Runtime.BPApplication;
using BPApplicationInformation = Obnevio.BatchProcessor.Runtime.BPApplicationInformation;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.Connection.Web;
using Obnevio.Connection.Web.UI;
using Xunit;

namespace Obnevio.Connection.Web.Tests
{
    /// <summary>
    /// The repository server stand-in (stubs/RepositoryServer) on a free port and an empty store, with
    /// a web session of "admin" open: the session a web client hands to the scanning as its sharing key.
    /// The store has the fields Vendor (text) and Amount (number), the template Invoice with both
    /// (Amount required there) and the volume SCANS beside the default one.
    /// </summary>
    public sealed class ScanningServerProcess : IDisposable
    {
        private readonly Process process;

        public ScanningServerProcess()
        {
            // A fresh directory per instance keeps the store of each server apart, so a test that
            // starts its own server never sees or changes the shared one; Dispose deletes it.
            DataDirectory = Path.Combine(Path.GetTempPath(), "scanning-test-" + Guid.NewGuid().ToString("N"));
            // Binding to port 0 lets the OS choose a free port; the probe is stopped again so the
            // server process can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Walks up from the test assembly's folder until a folder holds the built server
            // executable at its relative path.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ScanningServerProcess).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            // The server runs under mono with the port and data directory as arguments; standard
            // output is redirected so its first line can signal that it is up.
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), port, DataDirectory))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Any output line sets the event; Wait's result is not checked, so after 60 seconds
            // without output the setup goes on anyway.
            System.Threading.ManualResetEventSlim listening = new System.Threading.ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) => listening.Set();
            process.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(60));
            // The SOAP scanning service address that the tests hand to the connection as its Url.
            Url = "http://127.0.0.1:" + port + "/WebAccess/App_Services/ScanningService.asmx";
            using (WebClient web = new WebClient())
            {
                // Logs in to repository REPO; the server returns the session in the X-LF-Session
                // response header, which every later REST call sends back.
                web.UploadString("http://127.0.0.1:" + port + "/lf/+LF/sess", "<login><repository>REPO</repository><username>admin</username><password>admin</password></login>");
                WebSessionToken = web.ResponseHeaders["X-LF-Session"];
                string lf = "http://127.0.0.1:" + port + "/lf/+LF/";
                // The two fields are created before the template that lists them; Amount with
                // localflags 2 is the one the tests later read back as required.
                Create(web, lf + "prop", "<prop name=\"Vendor\"><proptype>S</proptype></prop>");
                Create(web, lf + "prop", "<prop name=\"Amount\"><proptype>N</proptype></prop>");
                Create(web, lf + "pset", "<pset name=\"Invoice\"><properties><prop name=\"Vendor\"/><prop name=\"Amount\" localflags=\"2\"/></properties></pset>");
                Create(web, lf + "vol", "<volume name=\"SCANS\"/>");
            }
        }

        /// <summary>
        /// Sends a PUT with the session header; Overwrite F asks the server not to replace an
        /// object that already has that name.
        /// </summary>
        private void Create(WebClient web, string url, string body)
        {
            web.Headers["X-LF-Session"] = WebSessionToken;
            web.Headers["Overwrite"] = "F";
            web.UploadString(url, "PUT", body);
        }

        public string Url { get; private set; }

        public string DataDirectory { get; private set; }

        public string WebSessionToken { get; private set; }

        /// <summary>
        /// The process is killed and awaited before the directory is deleted, so the server no
        /// longer holds files open in it.
        /// </summary>
        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(DataDirectory, true);
        }
    }

    /// <summary>The program that hosts the connection: the capture application of the Batch Processor.</summary>
    internal sealed class CaptureApplication : BPApplication
    {
    }

    /// <summary>
    /// Points every settings, layout and document path into one temporary root, so the tests
    /// neither read nor write a real installation's settings.
    /// </summary>
    internal sealed class CaptureApplicationInformation : BPApplicationInformation
    {
        /// <summary>
        /// Static, so every instance and every path property of this class refers to the same root
        /// during a test run.
        /// </summary>
        static readonly string root = Path.Combine(Path.GetTempPath(), "scanning-app-" + Guid.NewGuid().ToString("N"));

        public override string ApplicationName { get { return "Web Scanning Tests"; } }
        public override string SettingsPath { get { return root; } }
        public override string SettingsFilePath { get { return Path.Combine(root, "settings.xml"); } }
        public override string LayoutPath { get { return Path.Combine(root, "layout.xml"); } }
        public override string DocumentStorePath { get { return Path.Combine(root, "documents"); } }
        public override Icon ApplicationIcon { get { return SystemIcons.Application; } }
        public override Version Version { get { return new Version(10, 0, 0, 0); } }
    }

    /// <summary>
    /// Stands between the connection and a stand-in: passes every request on, marks each field of a
    /// full template a form field, and answers the form-field list query, which the stand-in does not
    /// offer, with the vendors Acme and Globex from the second query on (the stand-in refuses the first).
    /// </summary>
    internal sealed class FormFieldProxy : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string target;
        /// <summary>
        /// Counts only the requests whose body contains GetQueryResult; the count decides which one
        /// gets forwarded.
        /// </summary>
        private int queries;

        public FormFieldProxy(string serverUrl)
        {
            Uri server = new Uri(serverUrl);
            target = server.GetLeftPart(UriPartial.Authority);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Keeps the server's path and query, so the connection calls the same service, only on
            // the proxy's port.
            Url = "http://127.0.0.1:" + port + server.PathAndQuery;
            // A background thread does not keep the test process alive once the tests end.
            new System.Threading.Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once Dispose closes the listener; returning there ends the
                    // thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The body is read before anything else, both to look for the query call and to
                // forward it unchanged.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Post-increment: the first query sees 0, is forwarded and leaves the count at 1;
                // the second sees 1 and gets the canned answer, as does every later one.
                if (body.Contains("GetQueryResult") && queries++ > 0)
                {
                    // A successful query result giving the Vendor field the two values Acme and
                    // Globex.
                    Answer(context.Response, 200, "text/xml; charset=utf-8", null,
                        "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
                        + "<GetQueryResultResponse xmlns=\"http://www.obnevio.com/webservices/webaccess8/\"><GetQueryResultResult><Success>true</Success><Result><ScanningFieldValue>"
                        + "<FieldName>Vendor</FieldName><FieldValue><anyType xsi:type=\"xsd:string\">Acme</anyType><anyType xsi:type=\"xsd:string\">Globex</anyType></FieldValue>"
                        + "</ScanningFieldValue></Result></GetQueryResultResult></GetQueryResultResponse></soap:Body></soap:Envelope>");
                    continue;
                }
                // Forwards with the same method and raw path; only the SOAP action, cookies and
                // session header are copied over.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(target + context.Request.RawUrl);
                request.Method = context.Request.HttpMethod;
                foreach (string header in new[] { "SOAPAction", "Cookie", "X-LF-Session" })
                    if (context.Request.Headers[header] != null)
                        request.Headers[header] = context.Request.Headers[header];
                // HttpWebRequest refuses a request body on GET, so only other methods get the
                // content type and body.
                if (context.Request.HttpMethod != "GET")
                {
                    request.ContentType = context.Request.ContentType;
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    using (System.IO.Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    // Error statuses arrive as WebException; its response is passed on so the
                    // connection sees the server's status and fault body.
                    response = (HttpWebResponse)e.Response;
                }
                using (response)
                {
                    string answer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    // Turns every field of a full template into a form field, which makes the
                    // connection ask for that field's list values.
                    if (answer.Contains("RetrieveFullTemplateResponse"))
                        answer = answer.Replace("<IsFormField>false</IsFormField>", "<IsFormField>true</IsFormField>");
                    // GetValues returns null when the server sets no cookie; Answer treats null as
                    // no cookies.
                    Answer(context.Response, (int)response.StatusCode, response.ContentType, response.Headers.GetValues("Set-Cookie"), answer);
                }
            }
        }

        private static void Answer(HttpListenerResponse response, int status, string contentType, string[] cookies, string body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            foreach (string cookie in cookies ?? new string[0])
                response.AppendHeader("Set-Cookie", cookie);
            byte[] data = Encoding.UTF8.GetBytes(body);
            // The length is set before anything is written, because the headers go out with the
            // first write.
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class WebScanningTests : IClassFixture<ScanningServerProcess>
    {
        private readonly ScanningServerProcess server;

        /// <summary>
        /// Runs once, before the first test of the class, to create the BPApplication instance the
        /// connection runs inside.
        /// </summary>
        static WebScanningTests()
        {
            BPApplication.CreateInstance(typeof(CaptureApplication), new CaptureApplicationInformation());
        }

        public WebScanningTests(ScanningServerProcess server)
        {
            this.server = server;
        }

        /// <summary>The connection asks once whether to trust a new address: answers Yes, as the user would.</summary>
        private static Timer TrustTheHostWhenAsked()
        {
            // A WinForms timer ticks on the UI thread's message loop, so it fires while a modal
            // dialog pumps messages; setting DialogResult closes that dialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (HostValidation dialog in Application.OpenForms.OfType<HostValidation>().ToList())
                    dialog.DialogResult = DialogResult.Yes;
            };
            timer.Start();
            return timer;
        }

        private IConnectionFactory Connect(string repository)
        {
            PropertyBag properties = new PropertyBag();
            // SessionId hands over the fixture's web session, so the connection does not ask for a
            // name and password.
            properties["StandardMode"] = true;
            properties["Repository"] = repository;
            properties["Url"] = server.Url;
            properties["User"] = "admin";
            properties["SessionId"] = server.WebSessionToken;
            // Disposing the timer after registration returns stops it answering dialogs in later
            // tests.
            using (TrustTheHostWhenAsked())
                return WebManager.RegisterWebConnection(null, properties);
        }

        private static string NewPageImage(Color color)
        {
            // Each call writes a new 40 by 60 PNG filled with one colour under a unique name.
            string path = Path.Combine(Path.GetTempPath(), "page-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap page = new Bitmap(40, 60))
            {
                using (Graphics g = Graphics.FromImage(page))
                    g.Clear(color);
                page.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void CapturedDocument_IsStoredWithItsPagesAndMetadata_InTheRepository()
        {
            IConnectionFactory factory = Connect("REPO");
            Assert.NotNull(factory);
            // A white and a black page give different bytes, so the blob check below also proves
            // that the page order is kept.
            string[] images = { NewPageImage(Color.White), NewPageImage(Color.Black) };
            DocumentProperties document = new DocumentProperties { Name = "Scanned invoice" };
            foreach (string image in images)
                document.PageStore.Add(new LfPage { ImagePath = image });
            using (IRepositoryInfoProvider repository = factory.CreateRepositoryInformationProvider(null))
            {
                // Single throws unless exactly one template and one volume match, which also
                // checks the fixture's setup.
                document.Template = repository.RetrieveFullTemplate(repository.Templates.Single(t => t.Name == "Invoice"), true, true);
                document.Volume = repository.Volumes.Single(v => v.Name == "SCANS");
            }
            document.FieldValues["Vendor"] = new object[] { "Acme" };
            // The amount is given as text, and the stored field reads back as Amount=12.5.
            document.FieldValues["Amount"] = new object[] { "12.5" };

            IDocumentStore store = factory.CreateDocumentStore(null);
            // Folder id 1 named "\" is the repository root; the stored entry's ParentId of 1
            // checks that the document landed there.
            var result = store.CreateDocument(document, new FolderProperties { Id = 1, Name = "\\" }, new CreateDocumentOptions(), true, null);

            Assert.True(result.Success);
            // Above 1 because id 1 is the root folder, so a new entry gets a higher id.
            Assert.True(document.Id > 1);
            // What the repository keeps: the document in the root folder, its two pages with the images' bytes.
            XElement stored = XDocument.Load(Path.Combine(server.DataDirectory, "store.xml")).Descendants("Entry")
                .Single(e => (string)e.Element("Id") == document.Id.ToString());
            Assert.Equal("Scanned invoice", (string)stored.Element("Name"));
            Assert.Equal("1", (string)stored.Element("ParentId"));
            Assert.Equal("Invoice", (string)stored.Element("Template"));
            Assert.Equal("SCANS", (string)stored.Element("Volume"));
            // Values of one field are joined with commas, and fields come in template order:
            // Vendor, then Amount.
            Assert.Equal(new[] { "Vendor=Acme", "Amount=12.5" }, stored.Element("Fields").Elements("FieldValue")
                .Select(f => (string)f.Element("Name") + "=" + string.Join(",", f.Element("Values").Elements().Select(v => v.Value))).ToArray());
            string[] blobs = stored.Element("Pages").Elements("Page").Select(p => (string)p.Element("Image")).ToArray();
            Assert.Equal(2, blobs.Length);
            // Page i must hold exactly the bytes of image i, read from the blob file that the
            // entry's page element names.
            for (int i = 0; i < 2; i++)
                Assert.Equal(File.ReadAllBytes(images[i]), File.ReadAllBytes(Path.Combine(server.DataDirectory, "blobs", blobs[i])));
        }

        [Fact]
        public void RepositoryInformation_ListsTheTemplates_AndTheFieldsOfOne()
        {
            using (IRepositoryInfoProvider repository = Connect("REPO").CreateRepositoryInformationProvider(null))
            {
                // Invoice must be the only template, which holds because the test that adds a
                // template does so on a server of its own.
                Assert.Equal(new[] { "Invoice" }, repository.Templates.Select(t => t.Name).ToArray());
                TemplateProperties invoice = repository.RetrieveFullTemplate(repository.Templates.Single(), true, true);
                Assert.Equal(new[] { "Vendor", "Amount" }, invoice.Fields.Select(f => f.Name).ToArray());
                // Amount was created with proptype N and comes back numeric; it is required only
                // through the template's flag.
                Assert.Equal(Obnevio.ComponentModel.FieldType.Numeric, invoice["Amount"].Type);
                Assert.True(invoice["Amount"].IsRequired);
                Assert.False(invoice["Vendor"].IsRequired);
            }
        }

        /// <summary>
        /// Without a web session to share, the connection asks for the user's name and password; a
        /// refused password shows the login again, as the user would see it, until the right one is given.
        /// </summary>
        [Fact]
        public void Connecting_WithoutASharedSession_LogsInWithTheNameAndPasswordTheUserGives()
        {
            // A separate server, because this test gives no SessionId and lets the connection
            // create a session through its login dialog.
            using (ScanningServerProcess ownServer = new ScanningServerProcess())
            {
                List<string> passwords = new List<string> { "wrong", "admin" };
                int asked = 0;
                Timer answer = new Timer { Interval = 100 };
                answer.Tick += (sender, e) =>
                {
                    // Only visible login forms are answered, so a form already closed but not yet
                    // removed is not counted twice.
                    foreach (WebScanningLogin login in Application.OpenForms.OfType<WebScanningLogin>().Where(f => f.Visible).ToList())
                    {
                        login.User = "admin";
                        // asked goes 0, 1, 2 and so on; Math.Min caps the index at 1, so the first
                        // login gets "wrong" and every later one gets "admin".
                        login.Password = passwords[Math.Min(asked++, 1)];
                        login.DialogResult = DialogResult.OK;
                    }
                };
                answer.Start();
                PropertyBag properties = new PropertyBag();
                properties["StandardMode"] = true;
                properties["Repository"] = "REPO";
                properties["Url"] = ownServer.Url;
                properties["User"] = "admin";
                IConnectionFactory factory;
                using (answer)
                using (TrustTheHostWhenAsked())
                    factory = WebManager.RegisterWebConnection(null, properties);

                Assert.NotNull(factory);
                // Exactly two logins were shown: the refused one and the one that succeeded.
                Assert.Equal(2, asked);
                // The session of the login serves the repository's operations.
                using (IRepositoryInfoProvider repository = factory.CreateRepositoryInformationProvider(null))
                    Assert.Contains(repository.Templates, t => t.Name == "Invoice");
            }
        }

        /// <summary>
        /// A full template whose form-field lists fail to load, here refused by the server, is loaded
        /// again on the next call, which then gets its lists.
        /// </summary>
        [Fact]
        public void FullTemplate_WhoseListsFailedToLoad_IsLoadedAgainOnTheNextCall()
        {
            // Its own server, so the extra template never appears in the shared server's template
            // list.
            using (ScanningServerProcess ownServer = new ScanningServerProcess())
            using (FormFieldProxy proxy = new FormFieldProxy(ownServer.Url))
            {
                string templateName = "Order" + Guid.NewGuid().ToString("N");
                using (WebClient web = new WebClient())
                {
                    web.Headers["X-LF-Session"] = ownServer.WebSessionToken;
                    web.Headers["Overwrite"] = "F";
                    // A path that starts with a slash replaces the service path of the base URL
                    // and keeps its host and port.
                    web.UploadString(new Uri(new Uri(ownServer.Url), "/lf/+LF/pset"), "PUT",
                        "<pset name=\"" + templateName + "\"><properties><prop name=\"Vendor\"/></properties></pset>");
                }
                PropertyBag properties = new PropertyBag();
                properties["StandardMode"] = true;
                properties["Repository"] = "REPO";
                // The connection talks to the proxy, not the server, but shares that server's web
                // session.
                properties["Url"] = proxy.Url;
                properties["User"] = "admin";
                properties["SessionId"] = ownServer.WebSessionToken;
                IConnectionFactory factory;
                using (TrustTheHostWhenAsked())
                    factory = WebManager.RegisterWebConnection(null, properties);

                using (IRepositoryInfoProvider repository = factory.CreateRepositoryInformationProvider(null))
                {
                    TemplateProperties order = repository.Templates.Single(t => t.Name == templateName);
                    // The first full-template load forwards the list query, the server refuses it
                    // and the load throws.
                    Assert.ThrowsAny<Exception>(() => repository.RetrieveFullTemplate(order, true, true));
                    // The same template object loaded again makes a second query, which the proxy
                    // answers with the vendor list.
                    TemplateProperties loaded = repository.RetrieveFullTemplate(order, true, true);
                    Assert.Equal(new[] { "Acme", "Globex" }, loaded["Vendor"].ListValues.ToArray());
                }
            }
        }

        [Fact]
        public void Connecting_ToARepositoryTheServerRefuses_GivesNoConnection()
        {
            // A repository the server refuses yields null from registration instead of an
            // exception.
            Assert.Null(Connect("NoSuchRepository"));
        }

        [Fact]
        public void OptionsPage_Opens_AndAppliesTheTimeout()
        {
            // The page is set up in a shown form, and DoEvents lets its load handlers run before
            // its state is checked.
            using (Form host = new Form())
            {
                WebScanOptions page = new WebScanOptions { Dock = DockStyle.Fill };
                host.Controls.Add(page);
                host.Show();
                Application.DoEvents();
                // Freshly loaded values do not count as changes; switching the timeout on and
                // setting 45 seconds does.
                Assert.False(page.IsDirty);
                CheckBox timeout = page.Controls.OfType<CheckBox>().Single(c => c.Name == "uxTimeout");
                NumericUpDown seconds = page.Controls.OfType<NumericUpDown>().Single(c => c.Name == "uxTimeoutValue");
                timeout.Checked = true;
                seconds.Value = 45;
                Assert.True(page.IsDirty);
                // Applies the changes; the form is disposed before the second block creates a new
                // page.
                page.RaiseOnApply();
            }
            using (Form host = new Form())
            {
                // A page created afterwards must load the saved timeout, which shows that Apply
                // stored it and did not keep it in the page.
                WebScanOptions page = new WebScanOptions();
                host.Controls.Add(page);
                host.Show();
                Application.DoEvents();
                Assert.True(page.Controls.OfType<CheckBox>().Single(c => c.Name == "uxTimeout").Checked);
                Assert.Equal(45, page.Controls.OfType<NumericUpDown>().Single(c => c.Name == "uxTimeoutValue").Value);
            }
        }
    }
}
