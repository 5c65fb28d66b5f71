/*
 * Asks for a PDF password in a top-most dialog with OK and Cancel buttons, filling all texts from
 * resources.
 */
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public partial class PDFPasswordDialog : FormWithLocalizer
    {
        /// <summary>
        /// Get the input password.
        /// </summary>
        public string Password
        {
            // Returns the text exactly as typed, including an empty string. The designer assigns
            // DialogResult to both buttons, so callers check the ShowDialog result before reading
            // this.
            get { return this.uxPasswordValue.Text; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFPasswordDialog"/> class.
        /// </summary>
        public PDFPasswordDialog()
        {
            InitializeComponent();
            SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            // The password label uses a generic resource shared with other dialogs, as do the OK
            // and Cancel texts.
            this.uxMessage.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.PDFPasswordDescription;
            this.uxPasswordTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12016;
            this.uxOK.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12008;
            this.uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            this.Text = Resource.Properties.Resources.PDFPasswordDialogCaption;

            base.LoadLocalizedStrings();
        }
    }
}
