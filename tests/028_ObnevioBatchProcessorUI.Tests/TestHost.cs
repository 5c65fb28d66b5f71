using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.UI.Tests
{
    /// <summary>Plays the capture program's part: its application with the main window, a new session and the current item.</summary>
    internal static class TestHost
    {
        /// <summary>
        /// Process-wide guard, because every test calls Start and the application instance, session
        /// factory and commands are set up once per process.
        /// </summary>
        private static bool started;

        public static void Start()
        {
            if (!started)
            {
                started = true;
                BPApplication.CreateInstance(typeof(HostApplication), new HostApplicationInformation());
                BPManager.Instance.SessionFactory = new HostSessionFactory();
                BPManager.Instance.Commands = new BPCommands(RightToLeft.No);
            }
        }

        public static DocumentClass StartWithDocumentClass(string name)
        {
            // Start comes first because OpenNewSession and CreateDocumentClass use the
            // SessionFactory that Start installs.
            Start();
            // Each call opens a new session, so a document class from an earlier test is not in
            // this session's class manager.
            BPManager.Instance.OpenNewSession();
            DocumentClass documentClass = BPManager.Instance.SessionFactory.CreateDocumentClass(typeof(DocumentClass));
            documentClass.Name = name;
            BPManager.Instance.CurrentSession.ClassManager.Add(documentClass);
            return documentClass;
        }

        public static void ShowMainForm(Form form)
        {
            Start();
            ((HostApplication)BPApplication.Instance).ShowMainForm(form);
        }
    }

    /// <summary>The capture program's application, its information and session factory.</summary>
    internal sealed class HostApplication : BPApplication
    {
        public void ShowMainForm(Form form)
        {
            // MainForm is set before Show, so the form is already the application's main window
            // when it first appears.
            this.MainForm = form;
            form.Show();
        }
    }

    internal sealed class HostApplicationInformation : BPApplicationInformation
    {
        /// <summary>
        /// One folder per process, from the first 8 hex digits of a GUID, so settings, layout and
        /// documents of separate runs do not collide. Nothing here deletes it.
        /// </summary>
        private static readonly string root = Path.Combine(Path.GetTempPath(), "bp-ui-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public override string ApplicationName { get { return "Batch Processor UI Tests"; } }
        public override string SettingsPath { get { return root; } }
        public override string SettingsFilePath { get { return Path.Combine(root, "settings.xml"); } }
        public override string LayoutPath { get { return Path.Combine(root, "layout.xml"); } }
        public override string DocumentStorePath { get { return Path.Combine(root, "documents"); } }
        public override Icon ApplicationIcon { get { return SystemIcons.Application; } }
        public override Version Version { get { return new Version(10, 0, 0, 0); } }
    }

    internal sealed class HostSessionFactory : SessionFactory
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
}
