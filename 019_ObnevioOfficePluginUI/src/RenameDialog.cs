/*
 * Asks the user for a new document name: the constructor stores a shortened display name and a
 * trimmed suggestion and can disable Cancel, LoadLocalizedStrings puts them into the controls, and
 * each edit of the text box re-checks whether OK may be pressed.
 */
namespace Obnevio.OfficePlugin.UI
{
    using Obnevio.OfficePlugin.Base;
    using Obnevio.OfficePlugin.Base.Utility;
    using Obnevio.OfficePlugin.Resource.Properties;
    using System;
    using System.Windows.Forms;
    
    public partial class RenameDialog : FormWithLocalizer
    {
        /// <summary>
        /// Document name.
        /// </summary>
        string documentName = string.Empty;

        /// <summary>
        /// Suggested new name.
        /// </summary>
        string newName = string.Empty;

        public RenameDialog(string name, string newName, bool disableCancel)
        {
            this.InitializeComponent();
            this.documentName = IOUtil.GetShortName(name, 30);
            this.newName = newName.Trim();
            // CreateParams reads this flag to add the no-close-button class style.
            this.disableCancel = disableCancel;
            this.uxCancel.Enabled = !disableCancel;
            SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            this.uxDocName.Text = this.documentName;
            // Assigning a value different from the current text raises TextChanged, so OK is
            // validated for the suggested name as well.
            this.uxNewNameValue.Text = this.newName;
            this.uxMessage.Text = Resources.RES13617;
            this.uxNewNameTitle.Text = Resources.RES13618;
            this.uxHelp.Text = Resources.RES12074;
            this.uxCancel.Text = Resources.RES12009;
            this.uxOK.Text = Resources.RES12008;
            this.Text = Resources.RES12061;
            base.LoadLocalizedStrings();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            HelpUrl.ShowHelp(1000, HelpType.GENERAL);
        }
        
        private void uxNewNameValue_TextChanged(object sender, EventArgs e)
        {
            // NewName is trimmed, so "  " disables OK, as does "a\b".
            this.uxOK.Enabled = !String.IsNullOrEmpty(NewName)
                && !NewName.Contains("\\");
        }
    }
}
