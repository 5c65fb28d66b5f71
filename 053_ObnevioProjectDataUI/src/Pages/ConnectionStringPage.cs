/*
 * Wizard page for entering a connection string, with the provider name shown read-only. Button
 * clicks and text changes are relayed as public events for the hosting wizard to handle.
 * Connection string templates mark placeholders as text between pairs of '%' characters.
 * SetConnectionStringTemplate selects the first placeholder, and Tab inside the text box jumps to
 * the next one through FindTemplatePairing, falling back to normal tab handling when none remains.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data.Common;

using Obnevio.Collections;

namespace Obnevio.Project.Data.UI.Pages
{
    public partial class ConnectionStringPage : Obnevio.UI.Wizard.WizardPage
    {
        public ConnectionStringPage()
        {
            InitializeComponent();
            uxHeader.Image = Resources.ConfigureDataSourceWizardSmall;
            DbProviderFactories.GetFactoryClasses(); //just used to triggger configuration loading.
        }

        /// <summary>
        /// Raised only by the On* methods below; the page itself does nothing else in response.
        /// </summary>
        public event EventHandler ConnectionStringChanged;
        public event EventHandler BrowseDataSourceProviders;
        public event EventHandler BrowseTemplates;
        public event EventHandler TestConnection;

        public string DataSourceProvider
        {
            get { return uxDataSourceProvider.Text; }
            set { uxDataSourceProvider.Text = value; }
        }

        public string ConnectionString
        {
            get { return uxConnectionString.Text; }
            set { uxConnectionString.Text = value; }
        }

        /// <summary>
        /// The page image is the header's image, so setting it replaces the header picture.
        /// </summary>
        public override System.Drawing.Image Image
        {
            get { return uxHeader.Image; }
            set { uxHeader.Image = value; }
        }

        /// <summary>
        /// Assigning Text also raises ConnectionStringChanged. For "Data Source=%server%;" the
        /// first '%' is at 12 and the next at 19, so "%server%" is selected as start 12, length 8.
        /// </summary>
        public void SetConnectionStringTemplate(string newTemplate)
        {
            uxConnectionString.Text = newTemplate;
            Pair<int, int> templateBounds = this.FindTemplatePairing(true);
            if (templateBounds != null)
            {
                uxConnectionString.Select(templateBounds.First, templateBounds.Second);
                // Focuses the text box so the selection is visible and Tab navigation applies.
                uxConnectionString.Select();
            }
        }

        protected override void OnShownForFirstTime()
        {
            // On first display the initial focus goes to the browse-providers button.
            this.uxBrowseProviders.Select();
            base.OnShownForFirstTime();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab is intercepted only while focus is inside the connection string box.
            if (keyData == Keys.Tab && uxConnectionString.ContainsFocus)
            {
                Pair<int, int> templateBounds = this.FindTemplatePairing(false);
                if (templateBounds != null)
                {
                    uxConnectionString.Select(templateBounds.First, templateBounds.Second);
                    // Returning true consumes the Tab so focus stays in the text box.
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected virtual void OnBrowseDataSourceProvider()
        {
            if (this.BrowseDataSourceProviders != null)
                BrowseDataSourceProviders(this, EventArgs.Empty);
        }

        protected virtual void OnBrowseTemplate()
        {
            if (this.BrowseTemplates != null)
                BrowseTemplates(this, EventArgs.Empty);
        }

        protected virtual void OnConnectionStringChanged()
        {
            if (this.ConnectionStringChanged != null)
                ConnectionStringChanged(this, EventArgs.Empty);
        }

        protected virtual void OnTestConnection()
        {
            if (this.TestConnection != null)
                TestConnection(this, EventArgs.Empty);
        }

        private void HandleBrowseProvidersClicked(object sender, EventArgs e)
        {
            OnBrowseDataSourceProvider();
        }

        private void HandleTemplatesClicked(object sender, EventArgs e)
        {
            OnBrowseTemplate();
        }

        private void HandleTestClicked(object sender, EventArgs e)
        {
            OnTestConnection();
        }

        private void HandleConnectionStringTextChanged(object sender, EventArgs e)
        {
            OnConnectionStringChanged();
        }

        /// <summary>
        /// Returns (start, length) covering both '%' signs, pairing them left to right so a closing
        /// '%' never starts a new placeholder. With findFirst false it returns the first
        /// placeholder starting after the caret, or one exactly at the caret when nothing is
        /// selected. For "A=%x%;B=%y%" with "%x%" selected (start 2, length 3), the pair at 2 is
        /// passed over and (8, 3) is returned.
        /// </summary>
        private Pair<int, int> FindTemplatePairing(bool findFirst)
        {
            int start = -1;
            do
            {
                start = this.uxConnectionString.Text.IndexOf('%', start + 1);
                if (start != -1)
                {
                    int end = this.uxConnectionString.Text.IndexOf('%', start + 1);
                    if (end != -1)
                    {
                        if (findFirst)
                            return new Pair<int, int>(start, end - start + 1);
                        else if (start > this.uxConnectionString.SelectionStart ||
                            (this.uxConnectionString.SelectionLength == 0 && this.uxConnectionString.SelectionStart == start))
                        {
                            return new Pair<int, int>(start, end - start + 1);
                        }
                        // Searching resumes after the closing '%' of the skipped pair.
                        start = end;
                    }
                }
            } while (start != -1);
            // Null when no complete pair is found, e.g. empty text or a lone '%'.
            return null;
        }
    }
}
