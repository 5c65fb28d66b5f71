/*
 * Base class for dialogs. OK and Cancel first raise protected events for subclasses, then set
 * DialogResult and close the form. The help button can be hidden, which shifts the other two
 * buttons right. On resize, Cancel and OK are re-anchored to the bottom-right corner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// DialogBase to be inherited by dialogs to add 
    /// standard behavior to the dialog.  The buttons
    /// will "float" bottom right.
    /// </summary>
    public partial class DialogBase : Form
    {
        protected event EventHandler OKClicked;
        protected event EventHandler CancelClicked;

        public DialogBase()
        {
            this.InitializeComponent();
        }

        public DialogBase(bool showHelpButton)
        {
            this.InitializeComponent();
            if(!showHelpButton)
            {
                helpButton.Visible = false;
                // Cancel's old location is read before it is overwritten. OK takes Cancel's slot
                // and Cancel takes the hidden help button's slot, so the visible buttons keep to
                // the right.
                okButton.Location = cancelButton.Location;
                cancelButton.Location = helpButton.Location;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Subscribers run before DialogResult is set and the form closes.
            if (OKClicked != null)
            {
                OKClicked(this, EventArgs.Empty);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, EventArgs.Empty);
            }
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void Dialog_Resize(object sender, EventArgs e)
        {
            // Cancel sits 12 pixels in from the right and bottom edges, with OK 6 pixels to its
            // left. For example, width 300 with 75-pixel buttons gives Cancel X 213 and OK X 132.
            this.cancelButton.Location = new Point(this.ClientSize.Width - this.cancelButton.Width - 12, this.ClientSize.Height - this.cancelButton.Height - 12);
            this.okButton.Location = new Point(this.cancelButton.Location.X - this.okButton.Width - 6, this.cancelButton.Location.Y);
        }
    }
}
