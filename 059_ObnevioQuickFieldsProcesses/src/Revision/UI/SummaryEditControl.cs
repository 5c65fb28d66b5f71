/*
 * Extends the name-and-description editor with five link labels, each tagged with a category name.
 * Clicking one asks the surrounding PropertyEditPanelContainer for that category's panel and shows
 * it. The links are enabled only while the context's container is such a container, which is
 * checked again on each context change. EditValue cycles focus through name, description and the
 * five links in order, then back to name.
 */
using Obnevio.UI.Properties;

using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
    public partial class SummaryEditControl : GeneralInfoEditControl
    {
        public SummaryEditControl()
        {
            InitializeComponent();
            // These Tag strings are the keys passed to FindPropertyPanel; a category with no
            // matching panel makes its link do nothing.
            this.uxEditSource.Tag = "Source";
            this.uxEditCriteria.Tag = "Criteria";
            this.uxEditAction.Tag = "Action";
            this.uxEditTrigger.Tag = "Trigger";
            this.uxEditOptions.Tag = "Options";
        }
        private PropertyEditPanelContainer PropertyEditPanelContainer
        {
            get
            {
                if (Context != null && Context.Container is PropertyEditPanelContainer)
                {
                    return (PropertyEditPanelContainer)Context.Container;
                }
                return null;
            }
        }
        /// <summary>
        /// Only the inherited name and description are saved; the links hold no state.
        /// </summary>
        public override void Save()
        {
            base.Save();
        }
        /// <summary>
        /// Unlike the base, focus wraps back to the name box from Options, or when no listed
        /// control is focused, instead of moving to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.NameTextBox.Focused)
            {
                this.DescriptionTextBox.SelectAll();
                this.DescriptionTextBox.Focus();
            }
            else if (this.DescriptionTextBox.Focused)
            {
                this.uxEditSource.Focus();
            }
            else if (this.uxEditSource.Focused)
            {
                this.uxEditCriteria.Focus();
            }
            else if (this.uxEditCriteria.Focused)
            {
                this.uxEditAction.Focus();
            }
            else if (this.uxEditAction.Focused)
            {
                this.uxEditTrigger.Focus();
            }
            else if (this.uxEditTrigger.Focused)
            {
                this.uxEditOptions.Focus();
            }
            else
            {
                this.NameTextBox.SelectAll();
                this.NameTextBox.Focus();
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // The same test PropertyEditPanelContainer makes, so a link is enabled exactly when a
            // click can reach a container.
            bool canLink = this.Context != null && this.Context.Container is PropertyEditPanelContainer;
            this.uxEditSource.Enabled = canLink;
            this.uxEditCriteria.Enabled = canLink;
            this.uxEditAction.Enabled = canLink;
            this.uxEditTrigger.Enabled = canLink;
            this.uxEditOptions.Enabled = canLink;
        }

        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.PropertyEditPanelContainer != null)
            {
                // The sender's Tag was set in the constructor, so every link passes one of the
                // five category strings.
                string categoryName = (string)((LinkLabel)sender).Tag;
                PropertyEditPanel panel = this.PropertyEditPanelContainer.FindPropertyPanel(categoryName);
                if (panel != null)
                {
                    this.PropertyEditPanelContainer.ShowPanel(panel);
                }
            }
        }
    }
}
