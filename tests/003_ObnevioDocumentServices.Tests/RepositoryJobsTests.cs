using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obnevio.DocumentServices;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.DocumentServices.Tests
{
    /// <summary>The repository server stand-in (stubs/RepositoryServer) on a free port with an empty store in a temp folder.</summary>
    public sealed class RepositoryServerProcess : IDisposable
    {
        readonly Process process;
        readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "ds-repository-" + Guid.NewGuid().ToString("N"));

        public RepositoryServerProcess()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(RepositoryServerProcess).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, dataDirectory))
                { UseShellExecute = false, RedirectStandardOutput = true });
            var listening = new System.Threading.ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) => listening.Set();
            process.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(60));
        }

        public int Port { get; private set; }

        public Session LogIn()
        {
            var session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + Port, "REPO"));
            return session;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDirectory, true);
        }
    }

    /// <summary>Import into and export out of a repository document, through the library's public API.</summary>
    public class RepositoryJobsTests : IClassFixture<RepositoryServerProcess>
    {
        readonly Session session;

        public RepositoryJobsTests(RepositoryServerProcess server)
        {
            session = server.LogIn();
        }

        DocumentInfo NewDocument()
        {
            DocumentInfo document = Document.GetDocumentInfo(Document.Create(Folder.GetRootFolder(session), "D" + Guid.NewGuid().ToString("N"), EntryNameOption.None, session), session);
            document.Lock(LockType.Exclusive);
            return document;
        }

        [Fact]
        public void ImportText_ThenExportText_GivesThePagesBack()
        {
            DocumentInfo document = NewDocument();
            var importer = new DocumentImporter { Document = document, TextLinesPerPage = 2 };
            int pages = importer.ImportText(new MemoryStream(Encoding.UTF8.GetBytes("one\ntwo\nthree")), Encoding.UTF8);
            Assert.Equal(2, pages);

            var exporter = new DocumentExporter { PageFormat = DocumentPageFormat.Text };
            var output = new MemoryStream();
            exporter.ExportPages(Document.GetDocumentInfo(document.Id, session), new PageSet(new PageRange(1, 2)), output);
            Assert.Equal("one\r\ntwo\r\n\fthree\r\n", Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF'));
        }

        [Fact]
        public void ExportPage_ToAStream_HoldsThatPagesText()
        {
            DocumentInfo document = NewDocument();
            new DocumentImporter { Document = document, TextLinesPerPage = 1 }.ImportText(new MemoryStream(Encoding.UTF8.GetBytes("first\nsecond")), Encoding.UTF8);

            var output = new MemoryStream();
            new DocumentExporter { PageFormat = DocumentPageFormat.Text }.ExportPage(Document.GetDocumentInfo(document.Id, session), 2, output);
            Assert.Equal("second\r\n", Encoding.UTF8.GetString(output.ToArray()).TrimStart('\uFEFF'));
        }

        [Fact]
        public void ImportElectronicFile_WithTextExtraction_StoresItsText()
        {
            DocumentInfo document = NewDocument();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "extracted words");
            new DocumentImporter { Document = document, ExtractTextFromEdoc = true }.ImportEdoc("text/plain", file);

            using (StreamReader text = Document.GetDocumentInfo(document.Id, session).GetPageInfo(1).ReadTextPagePart())
                Assert.Equal("extracted words\r\n", text.ReadToEnd());
            File.Delete(file);
        }

        [Theory]
        [InlineData("txt")]
        [InlineData("pdf")]
        public void ImportEngine_ExtractsTheTextOfTheElectronicFile_IntoPages(string extension)
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8), file = Path.Combine(Path.GetTempPath(), id + "." + extension);
            if (extension == "txt")
                File.WriteAllText(file, "page one\fpage two");
            else
                using (Stream output = File.Create(file))
                using (var pdf = new iTextSharp.text.Document())
                {
                    iTextSharp.text.pdf.PdfWriter.GetInstance(pdf, output);
                    pdf.Open();
                    pdf.Add(new iTextSharp.text.Paragraph("page one"));
                    pdf.NewPage();
                    pdf.Add(new iTextSharp.text.Paragraph("page two"));
                }
            string xml = "<importengine xmlns=\"http://docservices.example/namespaces/importengine\"><toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\"><document name=\"X" + id + "\">"
                + "<electronic_document content_type=\"text/plain\" extension=\"" + extension + "\" extract_text=\"true\"><fileref ref=\"" + file + "\"/></electronic_document>"
                + "</document></toc></importengine>";

            var engine = new ImportEngine(session);
            engine.Process(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Empty(engine.GetAllLoggedExceptions());
            DocumentInfo document = (DocumentInfo)Entry.GetEntryInfo("\\X" + id, session);
            Assert.Equal(2, document.PageCount);
            using (StreamReader text = document.GetPageInfo(2).ReadTextPagePart())
                Assert.Equal("page two\r\n", text.ReadToEnd());
            File.Delete(file);
        }

        [Fact]
        public void ImportElectronicFile_ThenExportIt_GivesTheSameBytes()
        {
            DocumentInfo document = NewDocument();
            byte[] data = Encoding.UTF8.GetBytes("electronic file");
            new DocumentImporter { Document = document }.ImportEdoc("text/plain", new MemoryStream(data));

            var output = new MemoryStream();
            new DocumentExporter().ExportElecDoc(Document.GetDocumentInfo(document.Id, session), output);
            Assert.Equal(data, output.ToArray());
        }

        [Fact]
        public void ExportElectronicFile_OverALongerFile_LeavesOnlyItsBytes()
        {
            DocumentInfo document = NewDocument();
            byte[] data = Encoding.UTF8.GetBytes("electronic file");
            new DocumentImporter { Document = document }.ImportEdoc("text/plain", new MemoryStream(data));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "an older and longer file at that path");

            new DocumentExporter().ExportElecDoc(Document.GetDocumentInfo(document.Id, session), file);
            Assert.Equal(data, File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void ImportList_CreatesTheFolderAndTheElectronicDocument()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ds-list-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "listed file");
            string folder = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // a rooted file path: relative ones are joined to the working folder with a backslash
            string list = "OBNEVIO IMPORT LIST\r\nFOLDERS (" + folder + ")\r\nELECTRONIC (\"" + Path.Combine(dir, "a.txt") + "\", \"Doc A\", txt, text/plain)\r\n";

            new ListImporter(session) { RootPath = "\\" }.ImportListFile(new StringReader(list), dir);

            DocumentInfo document = (DocumentInfo)Entry.GetEntryInfo("\\" + folder + "\\Doc A", session);
            Assert.Equal("txt", document.Extension);
            var output = new MemoryStream();
            new DocumentExporter().ExportElecDoc(document, output);
            Assert.Equal("listed file", Encoding.UTF8.GetString(output.ToArray()));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ImportEngine_StreamsItsBriefcase_AndMakesTheFolderDocumentTemplateAndField()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8), file = Path.GetTempFileName();
            File.WriteAllText(file, "briefcased file");
            string xml = "<importengine xmlns=\"http://docservices.example/namespaces/importengine\">"
                + "<fields><field name=\"Ref " + id + "\" type=\"string\" length=\"20\"/></fields>"
                + "<templates><template name=\"Letters " + id + "\"><fieldname>Ref " + id + "</fieldname></template></templates>"
                + "<toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\"><folder name=\"Imported " + id + "\"><childentries>"
                + "<document name=\"Letter\" template=\"Letters " + id + "\"><metadata><field_values><field_value name=\"Ref " + id + "\">R-1</field_value></field_values></metadata>"
                + "<electronic_document content_type=\"text/plain\" extension=\"txt\"><fileref ref=\"" + file + "\"/></electronic_document></document>"
                + "</childentries></folder></toc></importengine>";

            var engine = new ImportEngine(session);
            engine.Process(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Empty(engine.GetAllLoggedExceptions());
            DocumentInfo document = (DocumentInfo)Entry.GetEntryInfo("\\Imported " + id + "\\Letter", session);
            Assert.Equal("Letters " + id, document.TemplateName);
            Assert.Equal("R-1", document.GetFieldValues()["Ref " + id]);
            var output = new MemoryStream();
            new DocumentExporter().ExportElecDoc(document, output);
            Assert.Equal("briefcased file", Encoding.UTF8.GetString(output.ToArray()));
            File.Delete(file);
        }

        [Fact]
        public void ImportList_CommentAndBlankLineInsideTheList_AreSkipped()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ds-list-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "p.txt"), "listed text");
            string name = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string list = "OBNEVIO IMPORT LIST\r\nDOCUMENT (" + name + ")\r\nSTARTLIST\r\n; the text page\r\n\r\n,\"" + Path.Combine(dir, "p.txt") + "\"\r\nENDLIST\r\n";

            new ListImporter(session) { RootPath = "\\" }.ImportListFile(new StringReader(list), dir);

            DocumentInfo document = (DocumentInfo)Entry.GetEntryInfo("\\" + name, session);
            Assert.Equal(1, document.PageCount);
            using (StreamReader text = document.GetPageInfo(1).ReadTextPagePart())
                Assert.Equal("listed text\r\n", text.ReadToEnd());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ImportEngine_BeginProcessOnAStreamThatCannotSeek_ImportsIt()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<importengine xmlns=\"http://docservices.example/namespaces/importengine\"><toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\">"
                + "<folder name=\"S" + id + "\"/></toc></importengine>";
            var compressed = new MemoryStream();
            using (var zip = new System.IO.Compression.GZipStream(compressed, System.IO.Compression.CompressionMode.Compress, true))
                zip.Write(Encoding.UTF8.GetBytes(xml), 0, Encoding.UTF8.GetByteCount(xml));
            compressed.Position = 0;

            ImportOperation operation = new ImportEngine(session).BeginProcess(new System.IO.Compression.GZipStream(compressed, System.IO.Compression.CompressionMode.Decompress));
            var watch = Stopwatch.StartNew();
            do
            {
                System.Threading.Thread.Sleep(100);
                operation.Refresh();
            }
            while (operation.Phase != ImportEnginePhase.Completed && operation.Phase != ImportEnginePhase.Failed && watch.Elapsed < TimeSpan.FromSeconds(60));

            Assert.Equal(ImportEnginePhase.Completed, operation.Phase);
            Assert.IsType<FolderInfo>(Entry.GetEntryInfo("\\S" + id, session));
        }

        [Fact]
        public void ImportEngine_TagWithoutIsSecure_IsImported()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<importengine xmlns=\"http://docservices.example/namespaces/importengine\"><tags><tag name=\"Tag " + id + "\"/></tags>"
                + "<toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\"><folder name=\"T" + id + "\"/></toc></importengine>";

            var engine = new ImportEngine(session);
            engine.Process(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Empty(engine.GetAllLoggedExceptions());
            Assert.IsType<FolderInfo>(Entry.GetEntryInfo("\\T" + id, session));
        }

        [Fact]
        public void ImportEngine_ElectronicFileThatIsMissing_WarnsAndImportsTheRest()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string xml = "<importengine xmlns=\"http://docservices.example/namespaces/importengine\"><toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\">"
                + "<folder name=\"M" + id + "\"/><document name=\"X" + id + "\">"
                + "<electronic_document content_type=\"text/plain\" extension=\"txt\"><fileref ref=\"" + Path.Combine(Path.GetTempPath(), id + ".missing") + "\"/></electronic_document>"
                + "</document></toc></importengine>";

            var engine = new ImportEngine(session) { IgnoreErrorAndContinue = true };
            engine.Process(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Single(engine.GetAllLoggedExceptions());
            Assert.IsType<FolderInfo>(Entry.GetEntryInfo("\\M" + id, session));
        }

        [Fact]
        public void ImportEngine_ShortcutToAShortcut_PointsAtThatShortcut()
        {
            var xml = new System.Xml.XmlDocument();
            xml.LoadXml("<importengine xmlns=\"http://docservices.example/namespaces/importengine\"><toc on_document_conflict=\"unique\" on_folder_conflict=\"merge\">"
                + "<document name=\"D\" id=\"d1\"/><shortcut name=\"S1\" id=\"s1\" linkto=\"d1\"/><shortcut name=\"S2\" linkto=\"s1\"/></toc></importengine>");
            var tables = new TableManager(xml, session);
            tables.MakeTables();

            System.Xml.XmlDocument toc = tables.QueryTables()[5].GetDocument();
            var ns = new System.Xml.XmlNamespaceManager(toc.NameTable);
            ns.AddNamespace("LF", "http://docservices.example/namespaces/cr/");
            var first = (System.Xml.XmlElement)toc.SelectSingleNode("//LF:shortcut[@name='S1']", ns);
            var second = (System.Xml.XmlElement)toc.SelectSingleNode("//LF:shortcut[@name='S2']", ns);
            Assert.Equal(first.GetAttribute("id"), second.GetAttribute("linkto"));
        }

        [Fact]
        public void ImportList_PageOfTextAndLocations_WritesBothOntoANewPage()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ds-list-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "p.txt"), "two words");
            // one word location per 8 bytes: x, y, width, height as little-endian 16-bit values
            File.WriteAllBytes(Path.Combine(dir, "p.loc"), new byte[] { 10, 0, 20, 0, 30, 0, 40, 0, 0x10, 0x01, 20, 0, 30, 0, 40, 0 });
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string list = "OBNEVIO IMPORT LIST\r\nDOCUMENT (" + name + ")\r\nSTARTLIST\r\n,\"" + Path.Combine(dir, "p.txt") + "\",0,\"" + Path.Combine(dir, "p.loc") + "\"\r\nENDLIST\r\n";

            new ListImporter(session) { RootPath = "\\" }.ImportListFile(new StringReader(list), dir);

            DocumentInfo document = (DocumentInfo)Entry.GetEntryInfo("\\" + name, session);
            Assert.Equal(1, document.PageCount);
            using (StreamReader text = document.GetPageInfo(1).ReadTextPagePart())
                Assert.Equal("two words", text.ReadToEnd());
            using (var locations = new WordLocationsReader(Document.ReadPagePart(document.Id, 1, PagePart.Locations, session)))
            {
                Assert.Equal(new Obnevio.RepositoryAccess.Common.LfRectangle(10, 20, 30, 40), locations.Read());
                Assert.Equal(new Obnevio.RepositoryAccess.Common.LfRectangle(272, 20, 30, 40), locations.Read());
                Assert.True(locations.EndOfStream);
            }
            Directory.Delete(dir, true);
        }
    }
}
