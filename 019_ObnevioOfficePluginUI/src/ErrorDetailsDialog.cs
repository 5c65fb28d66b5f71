using System.Drawing;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>Shows the full text of an error (messages and stack traces) to read or copy.</summary>
    public class ErrorDetailsDialog : Form
    {
        private readonly TextBox uxDetails;

        public ErrorDetailsDialog()
        {
            Text = Resources.ERROR_CAPTAIN;
            ClientSize = new Size(520, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With no word wrap, each stack trace line stays whole, and the horizontal scroll bar
            // reaches the rest.
            uxDetails = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            Button uxOK = new Button { Text = Resources.RES12008, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(uxDetails);
            Controls.Add(uxOK);
            AcceptButton = uxOK;
            // OK is both the Accept and the Cancel button, so Enter and Esc both close the dialog.
            CancelButton = uxOK;
        }

        public string Details
        {
            get { return uxDetails.Text; }
            set { uxDetails.Text = value; }
        }
    }
}
