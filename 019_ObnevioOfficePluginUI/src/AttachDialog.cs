using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Picks repository documents to attach to a message: the folders of the repository are
    /// browsed (a double-click opens a folder), and the documents selected are attached as their
    /// electronic files or as shortcuts.
    /// </summary>
    public class AttachDialog : FormWithLocalizer
    {
        /// <summary>
        /// Folders opened so far, innermost last. Opening a folder pushes the folder left, and
        /// Backspace pops it, so the way back retraces the way down.
        /// </summary>
        private readonly IOPConnector connector;
        private readonly Stack<int> parents = new Stack<int>();
        private readonly FolderViewer uxFolderViewer = new FolderViewer { Dock = DockStyle.Fill };
        private readonly ComboBox uxAttachType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly Label uxAttachTypeTitle = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        private readonly Button uxAttach = new Button { DialogResult = DialogResult.OK };
        private readonly Button uxClose = new Button { DialogResult = DialogResult.Cancel };
        private int folderId = 1;

        public AttachDialog(IOPConnector connector)
        {
            this.connector = connector;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // The panel lays out right to left, so the Close button sits at the far right and the
            // type title at the far left.
            buttons.Controls.AddRange(new Control[] { uxClose, uxAttach, uxAttachType, uxAttachTypeTitle });
            // The Fill viewer is added before the bottom panel. WinForms docks the last-added
            // control first, so the panel takes its 36 pixels and the viewer fills the rest.
            Controls.Add(uxFolderViewer);
            Controls.Add(buttons);
            AcceptButton = uxAttach;
            CancelButton = uxClose;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(640, 440);
            // The order of these items is what Format reads: index 1 is a shortcut.
            uxAttachType.Items.AddRange(new object[] { Resources.AttachmentElectronicFile, Resources.AttachmentShortcutFile });
            uxAttachType.SelectedIndex = 0;
            uxFolderViewer.ItemDoubleClicked += FolderViewer_ItemDoubleClicked;
            SetRightToLeftLayout();
            // The constructor already lists a folder through the connector. A connector that is
            // not signed in may ask for a sign-in here.
            ShowFolder(folderId);
        }

        /// <summary>The documents selected (folders are opened, not attached).</summary>
        public CommonEntryItem[] SelectedItems
        {
            // Can be empty, for example when OK or Enter is used while only folders are selected.
            get { return uxFolderViewer.SelectedItems.Where(item => !item.IsFolder).ToArray(); }
        }

        /// <summary>Electronic files or shortcuts, as chosen.</summary>
        public ExportDocFormat Format
        {
            // Any index but 1 counts as an electronic file.
            get { return uxAttachType.SelectedIndex == 1 ? ExportDocFormat.LFShortcut : ExportDocFormat.ElectFile; }
        }

        protected override void LoadLocalizedStrings()
        {
            Text = Resources.Attach_Repository_Title;
            uxAttachTypeTitle.Text = Resources.AttachType;
            uxAttach.Text = Resources.AttachText;
            uxClose.Text = Resources.AttachDialog_Close;
            base.LoadLocalizedStrings();
        }

        private void ShowFolder(int id)
        {
            folderId = id;
            // No extra columns are asked for.
            uxFolderViewer.FillContent(connector.GetEntryListing(id, new string[0]));
        }

        /// <summary>A folder opens; a document is attached.</summary>
        private void FolderViewer_ItemDoubleClicked(object sender, FolderViewerEventArgs e)
        {
            // A double-click that hits no item is ignored.
            if (e.Item == null)
                return;
            if (e.Item.IsFolder)
            {
                parents.Push(folderId);
                ShowFolder(e.Item.Id);
            }
            else
            {
                // Closes the dialog as OK; the double-clicked document is attached like a selected
                // one.
                DialogResult = DialogResult.OK;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Backspace goes up to the folder shown before.
            if (keyData == Keys.Back && parents.Count > 0)
            {
                ShowFolder(parents.Pop());
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
