using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.PdfServices;
using Obnevio.RepositoryAccess;
using Xunit;
using Document = Obnevio.RepositoryAccess.Document;

namespace Obnevio.PdfServices.Tests
{
    /// <summary>The repository server stand-in (stubs/RepositoryServer) on a free port with an empty store in a temp folder.</summary>
    public sealed class RepositoryServerProcess : IDisposable
    {
        readonly Process process;
        readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "pdf-repository-" + Guid.NewGuid().ToString("N"));

        public RepositoryServerProcess()
        {
            // Binding port 0 lets the OS choose a free port; the listener is stopped again so the
            // server process can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(RepositoryServerProcess).Assembly.Location));
            // Walks up from the test assembly's folder until an ancestor holds the server build;
            // if none does, dir becomes null and the loop throws.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, dataDirectory))
                { UseShellExecute = false, RedirectStandardOutput = true });
            var listening = new System.Threading.ManualResetEventSlim();
            // The handler is attached before BeginOutputReadLine so the first output line cannot
            // be missed; any line at all is taken as the server being ready.
            process.OutputDataReceived += (sender, e) => listening.Set();
            process.BeginOutputReadLine();
            // The result of Wait is not checked, so after 60 seconds the constructor returns
            // whether or not the server has written anything.
            listening.Wait(TimeSpan.FromSeconds(60));
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            // The process is killed and waited for before the data folder is deleted, since a
            // running server may still hold files in it.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDirectory, true);
        }
    }

    public class PdfImportJobTests : IClassFixture<RepositoryServerProcess>
    {
        readonly RepositoryServerProcess server;

        public PdfImportJobTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        /// <summary>Job: import a PDF into a document: the PDF as electronic file, a page with its text per PDF page.</summary>
        [Fact]
        public void ImportPdf_StoresTheFileAndAPageWithTextPerPdfPage()
        {
            string pdfPath = Path.GetTempFileName();
            using (var file = File.Create(pdfPath))
            {
                var pdf = new iTextSharp.text.Document(PageSize.Letter);
                PdfWriter.GetInstance(pdf, file);
                pdf.Open();
                pdf.Add(new Paragraph("First"));
                pdf.NewPage();
                pdf.Add(new Paragraph("Second"));
                pdf.Close();
            }
            var session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO"));
            DocumentInfo document = Document.GetDocumentInfo(Document.Create(Folder.GetRootFolder(session), "PDF import", EntryNameOption.None, session), session);
            document.Lock(LockType.Exclusive);

            var extractor = new PdfExtractor { ImportImages = false };
            int progress = 0;
            // The callback keeps the last page number it was given, so a two-page PDF leaves
            // progress at 2.
            extractor.SetPdfPageImportDelegate((page, total, context) => { progress = page; return true; }, null);
            extractor.ImportPDFFile(pdfPath, document);

            Assert.Equal(2, extractor.GetPagesProcessed());
            Assert.Equal(2, progress);
            Assert.Equal(PdfExtractor.PDFContentType.TextOnly, extractor.PDFContent);
            DocumentInfo read = Document.GetDocumentInfo(document.Id, session);
            Assert.Equal(2, read.PageCount);
            // Page numbers start at 1, so page 2 holds the second PDF page's text.
            using (StreamReader text = read.GetPageInfo(2).ReadTextPagePart())
                Assert.Equal("Second", text.ReadToEnd());
            var edoc = new MemoryStream();
            new Obnevio.DocumentServices.DocumentExporter().ExportElecDoc(read, edoc);
            // The electronic file must come back byte for byte as the source PDF.
            Assert.Equal(File.ReadAllBytes(pdfPath), edoc.ToArray());
            File.Delete(pdfPath);
        }
    }
}
