using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Obnevio;
using Obnevio.Project.TabbedUI;
using Obnevio.UI;
using Xunit;
using DockManager = ActiproSoftware.UIStudio.Dock.DockManager;
using DockAssemblyInfo = ActiproSoftware.Products.UIStudio.Dock.AssemblyInfo;

namespace Obnevio.Project.TabbedUI.Tests
{
    public class TabbedUIFormTests : IDisposable
    {
        private sealed class Pane : BackendUserControl
        {
            public Pane(string key, bool document) : base(key)
            {
                this.Title = key;
                this.IsTabbedDocument = document;
            }
        }

        private sealed class ShellForm : TabbedUIForm
        {
        }

        private readonly ShellForm form;
        private readonly Pane document, tree, properties;
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own form and folder, and
        /// Dispose removes both.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tabbedui-" + Guid.NewGuid().ToString("N"));

        public TabbedUIFormTests()
        {
            // as the program joins them: the backend hands itself to the form, items are added to the backend
            this.form = new ShellForm();
            BaseLfForm backend = new BaseLfForm(this.form);
            this.document = new Pane("document", true);
            this.tree = new Pane("tree", false);
            this.properties = new Pane("properties", false);
            backend.Items.Add(this.document);
            backend.Items.Add(this.tree);
            backend.Items.Add(this.properties);
            // The form is shown and its messages pumped so the dock windows exist before any test
            // moves them.
            this.form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            this.form.Close();
            this.form.Dispose();
            if (Directory.Exists(this.folder))
                Directory.Delete(this.folder, true);
        }

        [Fact]
        public void ToolWindowsDockFloatAndComeBackFromASavedLayout()
        {
            List<IBackendItem> activated = new List<IBackendItem>();
            this.form.WindowActivated += (s, e) => activated.Add(e.Value);

            this.form.DockTo(this.tree, null, DockLocation.LeftOuter);
            // Properties is docked inside tree, at its bottom.
            this.form.DockTo(this.properties, this.tree, DockLocation.BottomInner);
            Assert.Equal(ToolWindowState.Docked, this.form.GetToolWindowState(this.tree));
            Assert.Equal(ToolWindowState.Docked, this.form.GetToolWindowState(this.properties));

            this.form.Float(this.properties, new Point(40, 40), new Size(220, 160));
            Assert.Equal(ToolWindowState.Floating, this.form.GetToolWindowState(this.properties));
            Assert.Equal(new Size(220, 160), this.form.GetFloatSize(this.properties));

            // The "layout" subfolder does not exist yet, so the assert shows that saving creates
            // it.
            string layout = Path.Combine(this.folder, "layout", "layout.xml");
            this.form.SaveWindowLayout(layout);
            Assert.True(File.Exists(layout));

            // Both windows are changed after saving, so loading has to restore tree to docked and
            // properties to floating.
            this.form.Autohide(this.tree, Sides.Right);
            this.form.DockTo(this.properties, null, DockLocation.TopInner);
            Assert.Equal(ToolWindowState.AutoHide, this.form.GetToolWindowState(this.tree));
            Assert.Equal(ToolWindowState.Docked, this.form.GetToolWindowState(this.properties));

            this.form.LoadWindowLayout(layout);
            Assert.Equal(ToolWindowState.Docked, this.form.GetToolWindowState(this.tree));
            Assert.Equal(ToolWindowState.Floating, this.form.GetToolWindowState(this.properties));

            this.form.Activate(this.tree);
            Assert.Contains(this.tree, activated);
            // Only panes made with document = true appear in Documents.
            Assert.Equal(new IBackendItem[] { this.document }, this.form.Documents);
        }

        [Fact]
        public void LayoutAndFormPositionTravelInsideALargerXmlDocument()
        {
            // Normal state, so the bounds set next are the ones saved as the form's position.
            this.form.WindowState = FormWindowState.Normal;
            this.form.Bounds = new Rectangle(30, 20, 500, 400);
            this.form.Float(this.tree, new Point(60, 60), new Size(180, 140));

            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Application");
                this.form.SaveFormPosition(writer);
                this.form.SaveWindowLayout(writer);
                writer.WriteElementString("After", "kept");
                writer.WriteEndElement();
            }

            // Tree and the bounds are changed after saving, so loading has to bring both back.
            this.form.DockTo(this.tree, null, DockLocation.RightOuter);
            this.form.Bounds = new Rectangle(0, 0, 300, 250);

            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                // Each Load reads only its own element and leaves the reader after it, so "After"
                // is still readable.
                reader.ReadStartElement("Application");
                this.form.LoadFormPosition(reader);
                this.form.LoadWindowLayout(reader);
                // each reader is left after its own element
                Assert.Equal("kept", reader.ReadElementString("After"));
            }

            // Only the size is compared, not the location.
            Assert.Equal(new Size(500, 400), this.form.Size);
            Assert.Equal(ToolWindowState.Floating, this.form.GetToolWindowState(this.tree));

            // floating windows hide while a dialog covers the form and come back afterwards
            Form floating = this.FloatingFormOf(this.tree);
            this.form.HideFloatingWindows();
            Assert.False(floating.Visible);
            this.form.RestoreFloatingWindows();
            Assert.True(floating.Visible);
        }

        [Fact]
        public void RightToLeftDocumentTabMenuClosesTheDocument()
        {
            this.form.RightToLeft = RightToLeft.Yes;
            // "dockManager1" and "feignedActiproContextMenu" are private fields reached by name.
            // Renaming either breaks this test only at run time.
            BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            DockManager dock = (DockManager)typeof(TabbedUIForm).GetField("dockManager1", hidden).GetValue(this.form);
            // right-click on the document's tab, then Close in the form's own right-to-left menu
            typeof(DockManager).GetMethod("ShowWindowContextMenu", hidden).Invoke(dock, new object[] { dock.SelectedDocument, Rectangle.Empty });
            ContextMenuStrip menu = (ContextMenuStrip)typeof(TabbedUIForm).GetField("feignedActiproContextMenu", hidden).GetValue(this.form);
            // The Close text comes from the dock library's own resources, so the lookup follows
            // its localisation.
            string close = DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Close");
            menu.Items.Cast<ToolStripItem>().First(i => i.Text == close).PerformClick();
            Assert.Empty(this.form.Documents);
        }

        private Form FloatingFormOf(Control item)
        {
            // A floating tool window lives in a separate form, and FindForm returns that form.
            Form owner = item.FindForm();
            Assert.NotSame(this.form, owner);
            return owner;
        }
    }
}
