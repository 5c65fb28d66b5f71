using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>The repository server stand-in (stubs/RepositoryServer) on a free port and an empty store.</summary>
    public sealed class RepositoryServerProcess : IDisposable
    {
        private readonly Process process;
        private readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "common-test-" + Guid.NewGuid().ToString("N"));

        public RepositoryServerProcess()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(RepositoryServerProcess).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\"",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, dataDirectory))
                { UseShellExecute = false, RedirectStandardOutput = true });
            System.Threading.ManualResetEventSlim listening = new System.Threading.ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) => listening.Set();
            process.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(60));
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDirectory, true);
        }
    }

    /// <summary>
    /// The task provider as an add-in uses it, with the user's answers given in place of its
    /// dialogs, and the add-in's part (saving the open document to where it is asked) done by
    /// copying the document's file.
    /// </summary>
    public sealed class AnsweringTaskProvider : OfficePluginTaskProvider
    {
        public IOPConnector Connector;
        public string Folder;

        public AnsweringTaskProvider()
        {
            BeforeSaveToLF += (sender, e) =>
            {
                File.Copy(DocumentPath, e.DocDestination, true);
                e.HasChanges = true;
                e.SaveAsExtension = ".txt";
            };
        }

        public string DocumentPath;

        protected override bool AskNewDocument(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, SaveAsDocumentArgs args)
        {
            args.Connection = Connector;
            args.Parent = Folder;
            args.Name = Path.GetFileNameWithoutExtension(fullPath);
            args.Properties.Extension = "txt";
            return true;
        }

        protected override bool AskVersionComment(DocIdentity docId, SaveAsVersionArgs args, bool initialVersion)
        {
            args.Comment = initialVersion ? "first" : "edited";
            return true;
        }

        protected override bool AskCheckOut(DocIdentity docId, string fullPath, CheckOutArgs args)
        {
            args.LocalFullPath = fullPath;
            args.Comment = "editing";
            return true;
        }
    }

    public class TaskProviderJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private static readonly List<DocumentSaveType> TextTypes = new List<DocumentSaveType> { new DocumentSaveType { Description = "Text", Extension = ".txt" } };
        private readonly RepositoryServerProcess server;
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        public TaskProviderJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        private AnsweringTaskProvider CreateProvider(out string document)
        {
            IOPConnector connector = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port }));
            connector.Login("admin", "admin");
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Office" + unique, EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            document = Path.Combine(Path.GetTempPath(), "Letter" + unique + ".txt");
            File.WriteAllText(document, "first");
            return new AnsweringTaskProvider { Connector = connector, Folder = folder.Path, DocumentPath = document };
        }

        private static string Export(IOPConnector connector, int entryId)
        {
            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            connector.ExportEdoc(entryId, exported);
            return File.ReadAllText(exported);
        }

        private static CommonEntryItem FindDocument(AnsweringTaskProvider provider)
        {
            CommonEntry folder = provider.Connector.GetEntry(provider.Folder);
            return provider.Connector.GetEntryListing(folder.Id, new string[0]).Single(item => !item.IsFolder);
        }

        [Fact]
        public void SaveToRepository_LocalDocumentBecomesNewRepositoryDocument()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            Assert.False(provider.IsObnevioDoc(docId));

            provider.SaveAsNewToLF(docId, document, TextTypes, false);

            Assert.True(provider.IsObnevioDoc(docId));
            CommonEntryItem saved = FindDocument(provider);
            Assert.Equal("txt", saved.Extension);
            Assert.Equal("first", Export(provider.Connector, saved.Id));
        }

        [Fact]
        public void NewVersionCheckOutAndCheckIn_AddVersionsWithTheDocumentsContent()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, TextTypes);
            int id = FindDocument(provider).Id;

            Assert.True(provider.CanBeSavedAsNewVersion(docId));
            provider.SaveAsNewLFVersion(docId);
            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);

            Assert.True(provider.CanBeCheckedOut(docId));
            provider.CheckOutOfficeDoc(docId, document);
            Assert.True(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.True(provider.CanBeCheckedIn(docId));

            File.WriteAllText(document, "second");
            provider.AfterSave(docId, document, TextTypes);
            provider.CheckInOfficeDoc(docId, document, TextTypes);

            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.Equal("second", Export(provider.Connector, id));
            Assert.True(provider.Connector.GetVersionHistory(id).Versions.Count >= 2);
        }
    }
}
