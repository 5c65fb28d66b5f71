// The dialog of "Save Attachments to Obnevio": the attachments of the selected e-mails, each to tick, and whether
// they go to the folder open in the web client (offered only when one is open).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    internal sealed class SaveAttachmentsDialog : Form
    {
        private readonly List<Guid> ids;
        private readonly CheckedListBox attachmentList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckBox openFolderBox = new CheckBox { Dock = DockStyle.Bottom, Text = Resources.Outlook_Save_To_Obnevio_OpenFolder };

        /// <param name="attachments">the attachments by their key, with their file names</param>
        /// <param name="openFolderAvailable">whether a folder is open in the web client</param>
        /// <param name="saveToOpenFolder">whether the open folder is chosen at first</param>
        public SaveAttachmentsDialog(Dictionary<Guid, string> attachments, bool openFolderAvailable, bool saveToOpenFolder)
        {
            Text = Resources.SaveAttachment_Title;
            Width = 420;
            Height = 320;
            StartPosition = FormStartPosition.CenterScreen;
            ids = attachments.Keys.ToList();
            foreach (Guid id in ids)
            {
                attachmentList.Items.Add(attachments[id], true);
            }

            openFolderBox.Enabled = openFolderAvailable;
            openFolderBox.Checked = openFolderAvailable && saveToOpenFolder;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = Resources.Close_Dialog_Cancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(attachmentList);
            Controls.Add(openFolderBox);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public bool SaveToOpenFolder
        {
            get { return openFolderBox.Checked; }
        }

        /// <summary>The keys of the ticked attachments.</summary>
        public List<Guid> SelectedAttachments
        {
            get { return attachmentList.CheckedIndices.Cast<int>().Select(i => ids[i]).ToList(); }
        }
    }
}
