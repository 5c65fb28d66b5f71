using System;
using System.IO;
using System.Linq;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.Tests;
using Obnevio.Project;
using Xunit;

namespace Obnevio.BatchProcessor.Processes.Tests
{
    public class UniversalCaptureToolbarTests
    {
        /// <summary>Sessions whose engine manager makes the engine type it is given, as Quick Fields' does.</summary>
        private sealed class FileImportSessions : SessionFactory
        {
            public override ISession CreateSession()
            {
                return new Session();
            }

            public override EngineManager CreateEngineManager()
            {
                return new EngineManager(null, null);
            }
        }

        /// <summary>Opens a session whose engine is the file-import engine, as the batch processor does.</summary>
        private static void OpenFileImportSession()
        {
            TestHost.Start();
            SessionFactory factory = BPManager.Instance.SessionFactory;
            // The factory is swapped only while the session opens, and restored in finally so
            // later tests get the usual one.
            BPManager.Instance.SessionFactory = new FileImportSessions();
            try
            {
                BPManager.Instance.OpenNewSession();
            }
            finally
            {
                BPManager.Instance.SessionFactory = factory;
            }
            // The engine is changed after the session opens. The toolbar reads its commands from
            // the current session's engine.
            BPManager.Instance.CurrentSession.EngineManager.ChangeEngine(typeof(UniversalCaptureProxy));
        }

        [Fact]
        public void TheFileImportToolbarOffersTheEnginesPageFilters()
        {
            OpenFileImportSession();

            // the toolbar a file-import session shows
            using (UniversalCaptureToolbar toolbar = new UniversalCaptureToolbar())
            {
                // Commands are looked up by name in the shared command manager while the toolbar
                // exists.
                CommandChoice filters = (CommandChoice)BaseProject.CommandManager["UC.ScanPageFilter"];
                Assert.Contains("*.tif", filters.Choices.Cast<string>());
                Assert.Contains("*.png", filters.Choices.Cast<string>());
            }
        }

        [Fact]
        public void ADirectoryTypedIntoTheToolbarBecomesOneChoiceWithoutItsPartialPaths()
        {
            OpenFileImportSession();
            string scans = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scans" + Guid.NewGuid().ToString("N"))).FullName;

            using (UniversalCaptureToolbar toolbar = new UniversalCaptureToolbar())
            {
                CommandChoice directory = (CommandChoice)BaseProject.CommandManager["UC.ScanDirectory"];
                // The path is entered one character at a time, as a user types it. Each prefix is
                // set as the selected text.
                for (int typed = 1; typed <= scans.Length; typed++)
                    directory.SelectedText = scans.Substring(0, typed);

                Assert.Contains(scans, directory.Choices.Cast<string>());
                // The path less its last character must not be left behind as a choice.
                Assert.DoesNotContain(scans.Substring(0, scans.Length - 1), directory.Choices.Cast<string>());
            }
            Directory.Delete(scans);
        }
    }
}
