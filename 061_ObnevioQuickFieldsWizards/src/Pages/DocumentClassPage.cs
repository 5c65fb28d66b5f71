/*
 * Wizard page for naming a document class and choosing its document length and first- or last-page
 * identification, exposed as properties over the designer's controls. Each edit of the name box is
 * checked with DocumentClassDesigner.ValidateName, and the result shows or hides a drawn error
 * icon with the message as its tooltip before DocClassNameChanged is raised. Leaving the page by
 * Back or Next closes both help links' help.
 */
using System;
using System.Windows.Forms;
using Obnevio.UI.Wizard;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Drawing;

namespace Obnevio.QuickFields.Wizards.Pages
{
    [HelpTopicAttribute(Keyword = "Full and Std Wizard - Specify Document Class Properties")]
    internal partial class DocumentClassPage : WizardPage
    {
        public DocumentClassPage()
        {
            InitializeComponent();

            uxHeader.Image = Resources.DocClassWizardSmall;

            Bitmap errorIcon = new Bitmap(16, 16);
            using (var gfx = Graphics.FromImage(errorIcon))
            {
                var errorMini = Resources.ValidationErrorMini;
                int left = 0;
                // The small image sits at the left of a 16x16 bitmap, offset down by half the
                // width difference rounded up: a 9-pixel-wide image gives ceil(7/2.0) = 4.
                int top = (int)Math.Ceiling((errorIcon.Width - errorMini.Width) / 2.0);
                gfx.DrawImageUnscaledAndClipped(errorMini, new Rectangle(left, top, errorMini.Width, errorMini.Height));
            }
            uxErrorIcon.Image = errorIcon;
            uxErrorIcon.BringToFront();
        }

        public string DocumentClassName
        {
            get { return uxDocumentClassName.Text; }
            set { uxDocumentClassName.Text = value; }
        }

        public int DocumentLength
        {
            get
            {
                // An unchecked box reports 0 whatever the spinner holds, so 0 means no length is
                // used.
                if (!uxUseDocumentLength.Checked) return 0;
                return (int)uxDocumentLength.Value;
            }
            set
            {
                uxUseDocumentLength.Checked = value > 0;
                // Zero or negative input unchecks the box and resets the spinner to 1, its
                // minimum, since NumericUpDown rejects values below Minimum.
                uxDocumentLength.Value = (value > 0) ? value : 1;
            }
        }

        public bool UseEndPageIdentification
        {
            get { return uxUseLastPageIdentification.Checked; }
            set
            {
                // Both buttons are set so they stay opposite; the getter reads only the last-page
                // one.
                uxUseFirstPageIdentification.Checked = !value;
                uxUseLastPageIdentification.Checked = value;
            }
        }

        public bool ShowDocumentLength
        {
            get { return uxLengthPanel.Visible; }
            set { uxLengthPanel.Visible = value; }
        }

        public event EventHandler DocClassNameChanged;
        protected virtual void OnDocClassNameChanged()
        {
            if (DocClassNameChanged != null)
                DocClassNameChanged(this, EventArgs.Empty);
        }

        private void uxDocumentClassName_TextChanged(object sender, EventArgs e)
        {
            string errorMessage;
            bool isValid = DocumentClassDesigner.ValidateName(uxDocumentClassName.Text, out errorMessage);
            // The event below is raised on every text change, valid or not.
            uxErrorIcon.ToolTipText = isValid ? string.Empty : errorMessage;
            uxErrorIcon.Visible = !isValid;
            OnDocClassNameChanged();
        }

        private void DocumentClassPage_Close(object sender, PageEventArgs e)
        {
            uxDocLengthHelpLink.CloseHelp();
            uxClassNameHelpLink.CloseHelp();
        }

        private void uxUseDocumentLength_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when the DocumentLength setter changes the check box.
            uxDocumentLength.Enabled = uxUseDocumentLength.Checked;
        }
    }
}
