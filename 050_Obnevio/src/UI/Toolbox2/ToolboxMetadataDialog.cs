using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Dialog used to edit Toolbox metadata
    /// </summary>
    [HelpTopic("Toolbox")]
    public partial class ToolboxMetadataDialog : Form
    {
        /// <summary>
        /// Creates a new ToolboxMetadataDialog.
        /// </summary>
        public ToolboxMetadataDialog()
        {
            // Registration follows InitializeComponent, and Dispose undoes it with
            // UnregisterControl, so both calls must stay paired.
            InitializeComponent();
            DordaRio.RegisterControl(this);
        }

        /// <summary>
        /// Callback event handler for when metadata may have been reset
        /// </summary>
        public event EventHandler ResetMetadata;

        /// <summary>
        /// Gets an optional string property that can be added to get around toolbox metadata caching.
        /// </summary>
        public string ToolboxItemDataKey { get; set; }

        /// <summary>
        /// A collection of metadata that is edited by this dialog
        /// </summary>
        public string[] Metadata
        {
            get
            {
                // A new array is built on every read, so callers may change it without touching
                // the list. The string cast holds because items only ever come from the text box
                // or from the string array given to the setter.
                string[] metadata = new string[uxMetadata.Items.Count];

                for (int idx = 0; idx < metadata.Length; ++idx)
                {
                    metadata[idx] = (string)uxMetadata.Items[idx];
                }

                return metadata;
            }
            set
            {
                // A null or empty value leaves the list empty, and the getter then returns a
                // zero-length array, never null.
                uxMetadata.Items.Clear();

                if (value != null &&
                    value.Length > 0)
                {
                    uxMetadata.Items.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Called when the form is loaded, to show the reset button only when
        /// a reset handler has been attached
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnLoad(EventArgs e)
        {
            // This check runs once, at load, so a handler attached after the form is shown will
            // not reveal the button.
            uxReset.Visible = (ResetMetadata != null);

            base.OnLoad(e);
        }

        /// <summary>
        /// Perform toolbox line add when user hits enter
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return with text in the box is always consumed, even when Add is disabled for a
            // duplicate. Otherwise the AcceptButton would close the dialog with OK. With an empty
            // box, Return falls through and acts as OK.
            if (keyData == Keys.Return && !string.IsNullOrEmpty(uxNewMetadata.Text))
            {
                if (uxAdd.Enabled == true)
                {
                    uxAdd.PerformClick();
                }
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Adds the text in the uxNewMetadata text area to the Metadata list
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void Add_Click(object sender, EventArgs e)
        {
            // Duplicates are not checked here; Add is only enabled when NewMetadata_TextChanged
            // found no match. Clearing the box raises TextChanged again, which disables Add.
            uxMetadata.Items.Add(uxNewMetadata.Text);
            uxNewMetadata.Clear();
            uxNewMetadata.Focus();
        }

        /// <summary>
        /// Removes selected items from the Metadata list
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void Remove_Click(object sender, EventArgs e)
        {
            uxMetadata.Delete();
        }

        /// <summary>
        /// Enables/disables the remove button based on whether anything is selected in the list
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void Metadata_SelectedIndexChanged(object sender, EventArgs e)
        {
            uxRemove.Enabled = uxMetadata.CanDelete();
        }

        /// <summary>
        /// Enables/disables the add button based on whether there is text in the textbox
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void NewMetadata_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(uxNewMetadata.Text))
            {
                uxAdd.Enabled = false;
            }
            else
            {
                bool duplicateFound = false;
                foreach (string metadataItem in uxMetadata.Items)
                {
                    // The match ignores case under the current culture, so "Tag" counts as a
                    // duplicate of "tag".
                    if (string.Equals(metadataItem, uxNewMetadata.Text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        duplicateFound = true;
                        break;
                    }
                }
                uxAdd.Enabled = !duplicateFound;
            }
        }

        /// <summary>
        /// Displays help assistance
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void Help_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Handles the metadata being reset, if possible
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void HandleResetClicked(object sender, EventArgs e)
        {
            // The handler list can be empty even though the button exists, because visibility was
            // only decided at load.
            if (ResetMetadata != null)
            {
                // The event is raised only when the user confirms with OK; Cancel leaves
                // everything unchanged.
                if (RtlMessageBox.Show(this, Obnevio.Resource.Toolbox_ResetMetadata, Obnevio.Resource.Toolbox_ResetMetadataCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    ResetMetadata(this, EventArgs.Empty);
                }
            }
        }
    }
}
