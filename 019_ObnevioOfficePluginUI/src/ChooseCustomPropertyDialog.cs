/*
 * Lists the names of caller-supplied custom property definitions, shows the description of the
 * selected one, and reports the chosen position through SelectedIndex when OK is clicked. Items
 * are added in list order, so each list-box position equals the index of its definition in
 * CustomProperties. OK stays disabled until an entry is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    public partial class ChooseCustomPropertyDialog : FormWithLocalizer
    {
        /// <summary>
        /// Must stay unchanged between Load and closing, because list-box indices are used directly
        /// to index into it.
        /// </summary>
        public List<CustomPropertyDefinition> CustomProperties { get; set; }
        /// <summary>
        /// Written only on OK; after Cancel it keeps whatever value it held before.
        /// </summary>
        public int SelectedIndex { get; set; }

        public ChooseCustomPropertyDialog()
        {
            InitializeComponent(); SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            this.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.CustomProperty_Captain;
            bnOK.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12008;
            bnCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            uxHelp.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12074;
            lbDescription.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.CustomProperty_Description_Title;
            lbTokens.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.CustomProperty_AvailableTokens_Title;
            base.LoadLocalizedStrings();
        }

        private void lbCustomProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, which clears the description and
            // disables OK.
            lbDescValue.Text = lbCustomProperties.SelectedIndex >= 0 ? CustomProperties[lbCustomProperties.SelectedIndex].Description : string.Empty;
            bnOK.Enabled = lbCustomProperties.SelectedIndex >= 0;
        }

        private void ChooseCustomPropertyDialog_Load(object sender, EventArgs e)
        {
            // Disabled first so an empty or null list leaves OK unusable; selecting index 0 below
            // raises SelectedIndexChanged, which enables it again.
            bnOK.Enabled = false;
            if (CustomProperties != null)
            {
                foreach (CustomPropertyDefinition def in CustomProperties)
                {
                    lbCustomProperties.Items.Add(def.Name);
                }
            }
            if (lbCustomProperties.Items.Count > 0)
            {
                lbCustomProperties.SelectedIndex = 0;
            }
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            SelectedIndex = lbCustomProperties.SelectedIndex;
            // bnOK has no designer DialogResult, so setting it here is what closes the modal form.
            DialogResult = DialogResult.OK;
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            HelpUrl.ShowHelp(113);
        }
    }
}
