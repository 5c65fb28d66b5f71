using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.UI.Properties;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class PropertyViewerTests
    {
        /// <summary>The capture program's part: its application, information and session factory.</summary>
        private sealed class HostApplication : BPApplication
        {
            public void ShowMainForm(Form form)
            {
                this.MainForm = form;
                form.Show();
            }
        }

        private sealed class HostApplicationInformation : BPApplicationInformation
        {
            private static readonly string root = Path.Combine(Path.GetTempPath(), "bp-ui-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));

            public override string ApplicationName { get { return "Batch Processor UI Tests"; } }
            public override string SettingsPath { get { return root; } }
            public override string SettingsFilePath { get { return Path.Combine(root, "settings.xml"); } }
            public override string LayoutPath { get { return Path.Combine(root, "layout.xml"); } }
            public override string DocumentStorePath { get { return Path.Combine(root, "documents"); } }
            public override Icon ApplicationIcon { get { return SystemIcons.Application; } }
            public override Version Version { get { return new Version(10, 0, 0, 0); } }
        }

        private sealed class HostSessionFactory : SessionFactory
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

        /// <summary>The property viewer of the capture program's window; the test reaches its panels as the user does.</summary>
        private sealed class OpenPropertyViewer : PropertyViewer
        {
            public PropertyEditPanelContainer Panels
            {
                get { return this.PropertiesControl; }
            }
        }

        private static bool started;

        private static DocumentClass StartWithDocumentClass(string name)
        {
            if (!started)
            {
                started = true;
                BPApplication.CreateInstance(typeof(HostApplication), new HostApplicationInformation());
                BPManager.Instance.SessionFactory = new HostSessionFactory();
                BPManager.Instance.Commands = new BPCommands(RightToLeft.No);
            }
            BPManager.Instance.OpenNewSession();
            DocumentClass documentClass = BPManager.Instance.SessionFactory.CreateDocumentClass(typeof(DocumentClass));
            documentClass.Name = name;
            BPManager.Instance.CurrentSession.ClassManager.Add(documentClass);
            return documentClass;
        }

        [Fact]
        public void TheSelectedItemsPropertiesAreShownAndAnEditReachesTheItem()
        {
            DocumentClass invoice = StartWithDocumentClass("Invoice");
            invoice.DocumentLength = 3;
            BPManager.Instance.CurrentItem = invoice;
            using (MainForm form = new MainForm(null, null))
            {
                OpenPropertyViewer viewer = new OpenPropertyViewer();
                viewer.Dock = DockStyle.Fill;
                form.Controls.Add(viewer);
                ((HostApplication)BPApplication.Instance).ShowMainForm(form);
                BPManager.Instance.PropertyViewer = viewer;
                viewer.Item = invoice;
                Application.DoEvents();

                Assert.Equal(3, invoice.DocumentLength);
                Assert.Same(invoice, viewer.Item);
                Assert.True(viewer.PropertiesMode);
                PropertyEditPanel length = viewer.Panels.FindPropertyPanel("DocumentLength");
                Assert.NotNull(length);
                Assert.Equal(3, Convert.ToInt32(length.EditControl.Value));

                length.EditControl.Value = 5;
                viewer.Panels.SelectedProperty = length;
                viewer.Save();
                Assert.Equal(5, invoice.DocumentLength);

                // a change made to the item elsewhere shows on reload
                invoice.DocumentLength = 2;
                viewer.Load(false);
                Assert.Equal(2, Convert.ToInt32(length.EditControl.Value));
            }
        }
    }
}
