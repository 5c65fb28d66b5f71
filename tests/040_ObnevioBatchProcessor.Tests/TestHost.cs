using System;
using System.Drawing;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.Tests
{
    /// <summary>
    /// Plays the program's part for the tests: the application, its information and the session
    /// factory that the capture program hands to BPManager.
    /// </summary>
    internal static class TestHost
    {
        public const string FileImportProgId = "FileScanClient91.BPEngineEx.1";
        static bool started;

        public static string TempFolder(string name)
        {
            // The "N" format gives 32 hex digits with no hyphens. The first 8 give each call its
            // own folder.
            string folder = Path.Combine(Path.GetTempPath(), "bp-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Start()
        {
            // The application, factory, commands and processor are set up only once per process.
            // Later calls only open a new session.
            if (!started)
            {
                started = true;
                BPApplication.CreateInstance(typeof(TestApplication), new TestApplicationInformation());
                BPManager.Instance.SessionFactory = new TestSessionFactory();
                BPManager.Instance.Commands = new BPCommands(System.Windows.Forms.RightToLeft.No);
                BPManager.Instance.SessionProcessor = new CaptureSessionProcessor();
                BPManager.Instance.SessionProcessor.StorageManager.StorageDirectory = TempFolder("storage");
            }
            // Every Start opens a fresh session, so each test begins with no document classes.
            BPManager.Instance.OpenNewSession();
        }

        public static DocumentClass AddDocumentClass(string name)
        {
            // The class is created through the session factory, not the constructor.
            DocumentClass documentClass = BPManager.Instance.SessionFactory.CreateDocumentClass(typeof(DocumentClass));
            documentClass.Name = name;
            BPManager.Instance.CurrentSession.ClassManager.Add(documentClass);
            return documentClass;
        }
    }

    /// <summary>
    /// The capture program's processor: each scanned page goes into the document being scanned, and
    /// finished documents are kept.
    /// </summary>
    internal sealed class CaptureSessionProcessor : SessionProcessor
    {
        public readonly System.Collections.Generic.List<Document> CompletedDocuments = new System.Collections.Generic.List<Document>();
        public readonly System.Threading.ManualResetEvent Stopped = new System.Threading.ManualResetEvent(false);

        public override Document CreateDocument(string documentXml)
        {
            Document document = base.CreateDocument(documentXml);
            // The new document is remembered so the following scanned pages are added to it.
            CurrentScanDocument = document;
            return document;
        }

        public override void ProcessScannedPage(string pageXml)
        {
            CreatePage(CurrentScanDocument, pageXml);
        }

        public override void CompleteDocument(string documentXml)
        {
            // The document that is kept is the one recorded when it was created.
            CompletedDocuments.Add((Document)CurrentScanDocument);
        }

        public override void OnProcessingStopped()
        {
            base.OnProcessingStopped();
            // The base hook runs before the signal, so a waiter sees processing fully stopped.
            Stopped.Set();
        }
    }

    internal sealed class TestApplication : BPApplication
    {
    }

    internal sealed class TestApplicationInformation : BPApplicationInformation
    {
        /// <summary>
        /// Created once per process, in its own temp folder.
        /// </summary>
        static readonly string root = TestHost.TempFolder("app");

        public override string ApplicationName { get { return "Batch Processor Tests"; } }
        public override string SettingsPath { get { return root; } }
        public override string SettingsFilePath { get { return Path.Combine(root, "settings.xml"); } }
        public override string LayoutPath { get { return Path.Combine(root, "layout.xml"); } }
        public override string DocumentStorePath { get { return Path.Combine(root, "documents"); } }
        public override Icon ApplicationIcon { get { return SystemIcons.Application; } }
        public override Version Version { get { return new Version(10, 0, 0, 0); } }
    }

    internal sealed class TestSessionFactory : SessionFactory
    {
        public override ISession CreateSession()
        {
            return new Session();
        }

        public override EngineManager CreateEngineManager()
        {
            return new FileImportEngineManager();
        }
    }

    /// <summary>Engine choice of the capture program: file import.</summary>
    internal sealed class FileImportEngineManager : EngineManager
    {
        public FileImportEngineManager()
            : base(null, null)
        {
        }

        public override EngineProxy CreateEngine(Type engineType)
        {
            // Every engine is a file import engine, whatever type is requested.
            return new EngineProxy(TestHost.FileImportProgId);
        }
    }
}
