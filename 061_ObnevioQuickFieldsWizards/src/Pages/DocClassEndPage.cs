/*
 * Final wizard page that lists name/value settings supplied by the caller as rows in a two-column
 * details list. SetSettings replaces all rows, and the resize handler keeps the value column
 * filling the width that the setting column leaves.
 */
using Obnevio.BatchProcessor.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    [HelpTopic(Keyword = "Document Classes")]
    public partial class DocClassEndPage : WizardPage
    {
        public DocClassEndPage()
        {
            this.InitializeComponent();
            this.uxInfoPage.Image = Resources.DocClassWizard;
            this.uxInfoPage.SendToBack();
            this.uxSummary.BringToFront();
            this.uxInstructions.BringToFront();
        }

        /// <summary>
        /// Sets the wizard settings to display the user.
        /// </summary>
        public void SetSettings(Dictionary<string, string> settings)
        {
            this.uxSummary.BeginUpdate();
            // Clearing first means each call shows only the passed settings. Rows follow the
            // dictionary's enumeration order, with the key in the first column and its value as
            // the sub-item.
            this.uxSummary.Items.Clear();

            foreach (string key in settings.Keys)
            {
                this.uxSummary.Items.Add(key).SubItems.Add(settings[key]);
            }
            this.uxSummary.EndUpdate();
        }

        private void uxSummary_Resize(object sender, EventArgs e)
        {
            // Example: a 300-pixel list with a 120-pixel setting column gives the value column 300
            // - 120 - 4 = 176 pixels.
            this.uxValueColumn.Width = this.uxSummary.Width - this.uxSettingColumn.Width - 4;
        }
    }
}
