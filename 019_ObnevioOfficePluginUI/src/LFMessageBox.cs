using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// An error or warning box for an exception: its message, and a Details button that shows the
    /// full text (ErrorDetailsDialog).
    /// </summary>
    public class LFMessageBox : Form
    {
        private readonly Exception error;

        /// <summary>
        /// The Details button is disabled when e is null, so ShowDetails never runs with a null
        /// error.
        /// </summary>
        public LFMessageBox(bool isWarning, string caption, Exception e)
        {
            error = e;
            Text = caption;
            ClientSize = new Size(420, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            PictureBox icon = new PictureBox { Image = (isWarning ? SystemIcons.Warning : SystemIcons.Error).ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
            // A null exception leaves the message empty rather than failing.
            Label message = new Label { Text = e == null ? string.Empty : e.Message, Location = new Point(56, 12), Size = new Size(352, 80) };
            Button uxOK = new Button { Text = Resources.RES12008, DialogResult = DialogResult.OK, Location = new Point(252, 104), Size = new Size(75, 24) };
            Button uxDetails = new Button { Text = "Details", Location = new Point(333, 104), Size = new Size(75, 24), Enabled = e != null };
            uxDetails.Click += (sender, args) => ShowDetails();
            Controls.AddRange(new Control[] { icon, message, uxOK, uxDetails });
            AcceptButton = uxOK;
            // Escape is mapped to OK as well, so every way of closing the box returns
            // DialogResult.OK.
            CancelButton = uxOK;
        }

        private void ShowDetails()
        {
            using (ErrorDetailsDialog dialog = new ErrorDetailsDialog())
            {
                dialog.Details = error.ToString();
                dialog.ShowDialog(this);
            }
        }
    }
}
