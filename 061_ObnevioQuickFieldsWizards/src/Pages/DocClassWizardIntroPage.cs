/*
 * First page of the document class wizard. It collects a class name and lets the user pick the
 * standard or full wizard. Every edit of the name runs DocumentClassDesigner.ValidateName, shows
 * or hides the error icon with the message as its tooltip, and then raises
 * DocumentClassNameChanged. SetEditingMode hides the wizard-type choice, while WizardType still
 * reads and writes the radio buttons. Whenever the page is shown, its other controls are raised
 * above the info panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.Wizard;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Wizards.Pages
{
    [HelpTopic(Keyword = "Document Classes")]
    public partial class DocClassWizardIntroPage : WizardPage
    {
        /// <summary>
        /// Raised after each name edit, once the error icon already reflects the new text.
        /// </summary>
        public event EventHandler DocumentClassNameChanged;

        public DocClassWizardIntroPage()
        {
            this.InitializeComponent();
            this.uxInfo.Image = Resources.DocClassWizard;
            this.uxInfo.SendToBack();

            // Builds a 16x16 icon image. The vertical offset is computed from the widths: for a
            // 10-pixel-wide image, Math.Ceiling((16 - 10) / 2.0) = 3, so the image is drawn 3
            // pixels down at the left edge, and anything past 16x16 is clipped.
            Bitmap b = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(b))
            {
                Image img = Resources.ValidationErrorMini;
                int x = 0;
                int y = (int)Math.Ceiling((b.Width - img.Width) / 2.0);
                g.DrawImageUnscaledAndClipped(img, new Rectangle(x, y, img.Width, img.Height));
            }
            this.uxErrorIcon.Image = b;
            this.uxErrorIcon.BringToFront();
        }

        /// <summary>
        /// Gets or sets the document class name.
        /// </summary>
        public string DocumentClassName
        {
            get { return this.uxDocumentClassName.Text; }
            set { this.uxDocumentClassName.Text = value; }
        }

        /// <summary>
        /// If the NameValidationError is visible.
        /// </summary>
        public bool NameValidationErrorVisible
        {
            get
            {
                return this.uxErrorIcon.Visible;
            }
            set
            {
                this.uxErrorIcon.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the NameValidationError
        /// </summary>
        public string NameValidationError
        {
            get
            {
                return this.uxErrorIcon.ToolTipText;
            }
            set
            {
                this.uxErrorIcon.ToolTipText = value;
            }
        }

        /// <summary>
        /// Reading falls back to Standard when neither button is checked. Writing ignores values
        /// other than Standard and Full.
        /// </summary>
        internal CreateWizardType WizardType
        {
            get
            {
                return this.GetWizardType();
            }
            set
            {
                this.SetWizardType(value);
            }
        }

        public override void FireShowPageFromBack(Obnevio.UI.Wizard.Wizard wiz)
        {
            // Restores the z-order before the base class handles the show, so controls are not
            // hidden behind the info panel.
            this.BringAllToFront();
            base.FireShowPageFromBack(wiz);
        }

        public override void FireShowPageFromNext(Obnevio.UI.Wizard.Wizard wiz)
        {
            this.BringAllToFront();
            base.FireShowPageFromNext(wiz);
        }

        /// <summary>
        /// Only hides the choice. The checked button is left as it is, so WizardType still returns
        /// it.
        /// </summary>
        public void SetEditingMode()
        {
            this.uxFullWizard.Visible = false;
            this.uxStandardWizard.Visible = false;
            this.label3.Visible = false;
        }

        /// <summary>
        /// Fires the DocumentClassNameChanged event.
        /// </summary>
        protected virtual void OnDocumentClassNameChanged()
        {
            // With no subscribers, nothing happens.
            if (this.DocumentClassNameChanged != null)
            {
                this.DocumentClassNameChanged(this, EventArgs.Empty);
            }
        }

        private void BringAllToFront()
        {
            // Raises each direct child in turn except uxInfo, which stays at the back as the
            // constructor set it.
            foreach (Control c in this.Controls)
            {
                if (c != this.uxInfo)
                {
                    c.BringToFront();
                }
            }
        }

        private void SetWizardType(CreateWizardType value)
        {
            switch (value)
            {
                case CreateWizardType.Standard:
                    this.uxStandardWizard.Checked = true;
                    break;
                case CreateWizardType.Full:
                    this.uxFullWizard.Checked = true;
                    break;
            }
        }

        private void uxDocumentClassName_TextChanged(object sender, EventArgs e)
        {
            string error;
            bool valid = DocumentClassDesigner.ValidateName(this.uxDocumentClassName.Text, out error);
            // A valid name clears the tooltip. An invalid one shows the message that ValidateName
            // returns through error.
            this.uxErrorIcon.ToolTipText = valid ? string.Empty : error;
            this.uxErrorIcon.Visible = !valid;

            this.OnDocumentClassNameChanged();
        }

        internal CreateWizardType GetWizardType()
        {
            if (this.uxStandardWizard.Checked) { return CreateWizardType.Standard; }
            if (this.uxFullWizard.Checked) { return CreateWizardType.Full; }
            // Reached when neither button is checked.
            return CreateWizardType.Standard;
        }
    }
}
