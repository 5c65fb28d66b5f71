using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Obnevio.Project.Feedback
{
    /// <summary>
    /// The feedback dialog: the screen shot that will be sent and a box for the user's
    /// comments.
    /// </summary>
    public class BasicFeedbackForm : Form
    {
        private readonly PictureBox uxScreenShot;
        private readonly TextBox uxComments;

        public BasicFeedbackForm()
        {
            Text = "Send Feedback";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 400);

            uxScreenShot = new PictureBox();
            uxScreenShot.Dock = DockStyle.Fill;
            uxScreenShot.SizeMode = PictureBoxSizeMode.Zoom;
            uxScreenShot.BorderStyle = BorderStyle.FixedSingle;

            uxComments = new TextBox();
            uxComments.Multiline = true;
            uxComments.ScrollBars = ScrollBars.Vertical;
            uxComments.Dock = DockStyle.Bottom;
            uxComments.Height = 100;

            Button uxSubmit = new Button();
            uxSubmit.Text = "Submit";
            uxSubmit.DialogResult = DialogResult.OK;
            uxSubmit.Dock = DockStyle.Right;
            Button uxCancel = new Button();
            uxCancel.Text = Obnevio.Resource.LfMessageBox_Cancel;
            uxCancel.DialogResult = DialogResult.Cancel;
            uxCancel.Dock = DockStyle.Right;
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 28;
            // Both buttons dock right; the one added later is docked first, so Cancel takes the
            // right edge and Submit sits to its left.
            buttons.Controls.Add(uxSubmit);
            buttons.Controls.Add(uxCancel);

            // Controls are docked in reverse order of adding, so the buttons take the bottom edge
            // first, the comments sit above them, and the screen shot, added first, fills what is
            // left.
            Controls.Add(uxScreenShot);
            Controls.Add(uxComments);
            Controls.Add(buttons);
            AcceptButton = uxSubmit;
            CancelButton = uxCancel;
        }

        /// <summary>
        /// Shows the screen shot file and asks for comments; the answer and the comments are
        /// returned. The properties are what the submit sends with them.
        /// </summary>
        public static DialogResult ShowDialog(IWin32Window owner, string imageFile, Dictionary<string, object> properties, out string comments)
        {
            using (BasicFeedbackForm form = new BasicFeedbackForm())
            {
                // An empty or missing file still shows the dialog, only with no picture.
                if (!string.IsNullOrEmpty(imageFile) && File.Exists(imageFile))
                {
                    using (Image image = Image.FromFile(imageFile))
                    {
                        // The copy is shown because Image.FromFile keeps the file locked while the
                        // image lives; once the loaded image is disposed the file is free again.
                        form.uxScreenShot.Image = new Bitmap(image);
                    }
                }
                DialogResult result = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                // The comments are returned for either answer; the caller decides by the result.
                comments = form.uxComments.Text;
                return result;
            }
        }
    }
}
