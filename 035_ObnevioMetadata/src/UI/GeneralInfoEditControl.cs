using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Error;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Provides a user interface for viewing or editing general information.
    /// </summary>
    public class GeneralInfoEditControl : MetadataEditPanelControlBase
    {
        /// <summary>
        /// Determines if the control has been loaded.
        /// </summary>
        private bool loaded = false;

        /// <summary>
        /// Gets a <see cref="IGeneralService"/>.
        /// </summary>
        private IGeneralService GeneralService
        {
            get
            {
                // The service is resolved from Context on first use and then cached. If Context
                // has none, the field stays null and the lookup repeats on each access, so callers
                // check for null.
                if (generalService == null)
                {
                    generalService = (IGeneralService)Context.GetService(typeof(IGeneralService));
                }
                return generalService;
            }
        }

        /// <summary>
        /// Gets the general viewmodel associated with this control.
        /// </summary>
        private ObnevioGeneral GeneralValue
        {
            get
            {
                // Null when the base value is not a ObnevioGeneral.
                return base.Value as ObnevioGeneral;
            }
        }

        /// <summary>
        /// Gets the type of metadata object that this user control is prepared to handle.
        /// </summary>
        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(ObnevioGeneral);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralInfoEditControl"/> class.
        /// </summary>
        public GeneralInfoEditControl()
        {
            // Initialize the controls.  
            InitializeComponent();

            // The path is resolved on LostFocus rather than TextChanged, so the service is asked
            // once when editing ends and not on every keystroke.
            this.uxFolderValue.LostFocus += uxFolderPath_LostFocus;
            this.uxGenerateText.CheckedChanged += uxGenerateText_CheckedChanged;
            this.uxIndexPages.CheckedChanged += uxIndexPages_CheckedChanged;
            this.uxGeneratePages.CheckedChanged += uxGeneratePages_CheckedChanged;

            // Setting SelectedIndex in LoadValue can raise these handlers, which writes the item
            // chosen there straight back into GeneralValue (the classification only while its
            // combo is enabled).
            this.uxVolumeValue.SelectedIndexChanged += uxVolume_SelectedIndexChanged;
            this.uxClassificationValue.SelectedIndexChanged += uxClassification_SelectedIndexChanged;
        }

        /// <summary>
        /// Validates current value in edit panel control.
        /// </summary>
        /// <returns>True if value is valid; otherwise, false.</returns>
        private bool ValueIsValid()
        {
            // The same list is returned by GetValidationErrors, so it is rebuilt from scratch on
            // every check.
            this.validationErrors.Clear();
            bool result = true;

            // Error 907 applies only when no volume is chosen, a parent entry exists (id above 0)
            // and the parent has no volume name to fall back on.
            if (GeneralValue.Volume.EmptyVolume && (GeneralValue.ParentEntryId > 0) && string.IsNullOrEmpty(GeneralValue.ParentVolumeName))
            {
                this.validationErrors.Add(ER.GetValidationError(907));
                result = false;
            }

            // The document-creation check (908) runs only when folder creation is allowed, so at
            // most one of 909 and 908 is reported.
            if (!GeneralValue.ParentCanCreateFolder)
            {
                this.validationErrors.Add(ER.GetValidationError(909));
                result = false;
            }
            else if (!GeneralValue.ParentCanCreateDocument)
            {
                this.validationErrors.Add(ER.GetValidationError(908));
                result = false;
            }

            return result;
        }

        #region Event Handlers
        /// <summary>
        /// Select a folder when browse button is clicked.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxBrowse_Click(object sender, EventArgs e)
        {
            if (this.GeneralService == null)
            {
                return;
            }
            // The dialog opens at the folder currently typed in the text box.
            var initialLfPath = ObnevioPath.GetByFullPath(this.uxFolderValue.Text.Trim());
            using (var folderBrowserDialog = new FolderBrowserDialog(initialLfPath))
            {
                // The dialog fetches the children of each folder id through the service.
                folderBrowserDialog.GetSubEntriesHandler += new FolderBrowserDialog.GetSubEntries(folderId => this.GeneralService.GetSubEntries(folderId));
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    var newGeneral = new ObnevioGeneral(this.GeneralService.UpdateGeneralFromParentEntryFullPath(folderBrowserDialog.SelectedFolder.FullPath));
                    // Value is replaced only when the parent entry differs, so picking the same
                    // folder again keeps the current edits.
                    if (newGeneral.ParentEntryChanged)
                    {
                        this.Value = newGeneral;
                    }
                }
            }
        }

        /// <summary>
        /// Edit classification when value is changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxClassification_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A disabled combo only shows the default level that LoadValue selects; the stored
            // level is kept.
            if (this.uxClassificationValue.Enabled)
            {
                this.GeneralValue.ClassificationLevel = uxClassificationValue.SelectedItem as ObnevioClassificationLevel;
            }
        }

        /// <summary>
        /// Edit volume when value is changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxVolume_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GeneralValue.Volume = this.uxVolumeValue.SelectedItem as ObnevioVolume;
            // Only a volume change revalidates, because rule 907 depends on the selected volume.
            this.IsValid = this.ValueIsValid();
        }

        /// <summary>
        /// Edit generate Obnevio pages when value is changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxGeneratePages_CheckedChanged(object sender, EventArgs e)
        {
            this.GeneralValue.GenerateLFPages = this.uxGeneratePages.Checked;
        }

        /// <summary>
        /// Edit index pages when value is changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxIndexPages_CheckedChanged(object sender, EventArgs e)
        {
            this.GeneralValue.IndexPages = this.uxIndexPages.Checked;
        }

        /// <summary>
        /// Edit generate text when value is changed.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxGenerateText_CheckedChanged(object sender, EventArgs e)
        {
            this.GeneralValue.GenerateText = uxGenerateText.Checked;
        }

        /// <summary>
        /// Edit folder path when its lostfocus.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="e">The event data.</param>
        private void uxFolderPath_LostFocus(object sender, EventArgs e)
        {
            if (this.GeneralService == null)
            {
                return;
            }
            // This does the same as the browse path, but uses the typed text, trimmed.
            var newGeneral = new ObnevioGeneral(this.GeneralService.UpdateGeneralFromParentEntryFullPath(this.uxFolderValue.Text.Trim()));
            if (newGeneral.ParentEntryChanged)
            {
                this.Value = newGeneral;
            }
        }
        #endregion

        /// <summary>
        /// Gets validation errors.
        /// </summary>
        /// <returns>A collection of validation error messages</returns>
        protected override ICollection<string> GetValidationErrors()
        {
            return this.validationErrors;
        }

        /// <summary>
        /// Raises the <see cref="MetadataEditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MetadataValueChangedEventArgs"/> that contains the event data.</param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            // The controls are reloaded after the base raises the event, so they show the new
            // value.
            base.OnValueChanged(e);
            this.LoadValue();
        }

        /// <summary>
        /// Saves a value in edit panel control.
        /// </summary>
        public override void SaveValue()
        {
        }

        /// <summary>
        /// Loads a value in edit panel control. 
        /// </summary>
        public override void LoadValue()
        {
            // Nothing loads until a service is available. Because loaded stays false, the one-time
            // setup below runs on the first call that has one.
            if (this.GeneralService == null)
            {
                return;
            }
            // Visibility, layout and enabled state are set once per instance; later loads only
            // refresh the values.
            if (!this.loaded)
            {
                // determine supported and enabled operations
                this.uxFolderValue.Visible = this.GeneralService.OperationVisible(GeneralOperation.FolderPath);
                this.uxBrowse.Visible = this.GeneralService.OperationVisible(GeneralOperation.FolderPath);
                this.uxVolumeTitle.Visible = this.generalService.OperationVisible(GeneralOperation.Volume);
                this.uxVolumeValue.Visible = this.GeneralService.OperationVisible(GeneralOperation.Volume);
                this.uxClassificationTitle.Visible = this.GeneralService.OperationVisible(GeneralOperation.ClassificationLevel);
                this.uxClassificationValue.Visible = this.GeneralService.OperationVisible(GeneralOperation.ClassificationLevel);
                this.uxGenerateText.Visible = this.GeneralService.OperationVisible(GeneralOperation.GenerateText);
                this.uxIndexPages.Visible = this.GeneralService.OperationVisible(GeneralOperation.IndexPages);
                this.uxGeneratePages.Visible = this.GeneralService.OperationVisible(GeneralOperation.GenerateLFPages);


                // Move up other container controls to eliminate empty space based off visible checkbox controls
                var checkboxControlLocation = uxIndexPages.Location;
                // The checkboxes are stacked under the lowest visible combo box. For example, a
                // volume combo at Y=60 with height 21, bottom margin 3 and an index-pages top
                // margin of 3 places the checkbox at Y=87. When the classification combo and
                // generate-text box are both visible, the designer position is kept.
                if (uxClassificationValue.Visible)
                {
                    if (!uxGenerateText.Visible)
                    {
                        checkboxControlLocation = new Point(uxIndexPages.Location.X, uxClassificationValue.Location.Y +
                                                                                     uxClassificationValue.Height + uxClassificationValue.Margin.Bottom +
                                                                                     uxIndexPages.Margin.Top);
                    }
                }
                else if (!uxGenerateText.Visible)
                {
                    checkboxControlLocation = new Point(uxIndexPages.Location.X, uxVolumeValue.Location.Y + uxVolumeValue.Height + uxVolumeValue.Margin.Bottom + uxIndexPages.Margin.Top);
                }
                else
                {
                    uxGenerateText.Location = new Point(uxGenerateText.Location.X, uxVolumeValue.Location.Y + uxVolumeValue.Height + uxVolumeValue.Margin.Bottom + uxGenerateText.Margin.Top);
                    checkboxControlLocation = new Point(uxIndexPages.Location.X, uxGenerateText.Location.Y + uxGenerateText.Height + uxGenerateText.Margin.Bottom + uxIndexPages.Margin.Top);
                }
                // Generate-pages sits under index-pages when that box is visible; otherwise it
                // takes index-pages' slot.
                var newCheckboxControlLocation = checkboxControlLocation;
                if (uxIndexPages.Visible)
                {
                    uxIndexPages.Location = checkboxControlLocation;
                    newCheckboxControlLocation = new Point(uxGeneratePages.Location.X, uxIndexPages.Location.Y + uxIndexPages.Height +
                                                                                               uxIndexPages.Margin.Bottom + uxGeneratePages.Margin.Top);
                }
                if (uxGeneratePages.Visible)
                {
                    uxGeneratePages.Location = newCheckboxControlLocation;
                }

                // The classification enabled state is set per value further down, because it also
                // depends on the parent classification.
                this.uxFolderValue.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.FolderPath);
                this.uxBrowse.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.FolderPath);
                this.uxVolumeValue.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.Volume);
                this.uxGenerateText.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.GenerateText);
                this.uxIndexPages.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.IndexPages);
                this.uxGeneratePages.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.GenerateLFPages);
                this.loaded = true;
            }

            if (this.GeneralValue != null)
            {
                this.uxFolderValue.Text = this.GeneralService.GetParentEntryFullPath(this.GeneralValue.ParentEntryPath);

                this.uxGenerateText.Checked = this.GeneralValue.GenerateText;
                this.uxIndexPages.Checked = this.GeneralValue.IndexPages;
                this.uxGeneratePages.Checked = this.GeneralValue.GenerateLFPages;

                // Populate Volume drop down menu options
                var writableVolumes = this.GeneralService.GetWritableVolumes();
                var volumeSourceList = new List<ObnevioVolume>();

                // When the volume is editable, the first entry is built from the parent's volume
                // name and is followed by every writable volume. The parent volume can therefore
                // appear twice.
                if (this.uxVolumeValue.Enabled)
                {
                    var originalVolume = new ObnevioVolume(this.GeneralValue.ParentVolumeName);
                    volumeSourceList.Add(originalVolume);
                    volumeSourceList.AddRange(writableVolumes);

                    // The id of the writable volume whose name matches (ignoring case) is copied
                    // onto the first entry. This is skipped when that entry is EmptyVolume.
                    foreach (var writableVolume in writableVolumes)
                    {
                        if (!originalVolume.EmptyVolume && string.Equals(writableVolume.Name, originalVolume.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            originalVolume.Id = writableVolume.Id;
                            break;
                        }
                    }
                }
                else
                {
                    // When the volume is not editable, the list holds only the writable volume
                    // whose Id matches the current one, and its display name is copied onto the
                    // current volume. If no id matches, the list stays empty.
                    foreach (var writableVolume in writableVolumes)
                    {
                        if (writableVolume.Id == this.GeneralValue.Volume.Id)
                        {
                            volumeSourceList.Add(writableVolume);
                            if (string.Equals(writableVolume.DisplayName, this.GeneralValue.Volume.DisplayName, StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }
                            this.GeneralValue.Volume.DisplayName = writableVolume.DisplayName;
                            break;
                        }
                    }
                }

                // The items are cleared even when the combo is hidden, but refilled only when it
                // is visible.
                this.uxVolumeValue.Items.Clear();
                if (this.uxVolumeValue.Visible)
                {
                    int selectedIndex = 0;
                    foreach (var volume in volumeSourceList)
                    {
                        this.uxVolumeValue.Items.Add(volume);
                        if (string.Equals(volume.DisplayName, this.GeneralValue.Volume.DisplayName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The item has just been added, so Count - 1 is its index. The last
                            // display-name match wins, and index 0 is kept when nothing matches.
                            selectedIndex = this.uxVolumeValue.Items.Count - 1;
                        }
                    }
                    if (this.uxVolumeValue.Items.Count > 0)
                    {
                        this.uxVolumeValue.SelectedIndex = selectedIndex;
                    }
                }

                if (uxClassificationValue.Visible)
                {
                    int parentClassification = this.GeneralValue.ParentClassificationLevel;

                    // Classification is editable only if the service enables it and the parent
                    // level is above 0.
                    this.uxClassificationValue.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.ClassificationLevel) && parentClassification > 0;
                    int selectedIndex = 0;
                    this.uxClassificationValue.Items.Clear();
                    // The default-constructed level is always first. It stays selected when the
                    // combo is disabled or no Level matches.
                    this.uxClassificationValue.Items.Add(new ObnevioClassificationLevel());
                    if (this.uxClassificationValue.Enabled)
                    {
                        // Populate Classification drop down menu options
                        foreach (var classificationLevel in this.GeneralService.GetAvailableClassificationLevels(parentClassification))
                        {
                            this.uxClassificationValue.Items.Add(classificationLevel);
                            if (classificationLevel.Level == this.GeneralValue.ClassificationLevel.Level)
                            {
                                selectedIndex = this.uxClassificationValue.Items.Count - 1;
                            }
                        }
                    }
                    this.uxClassificationValue.SelectedIndex = selectedIndex;
                }

                // Validity and the related controls are refreshed after every load, not only the
                // first.
                this.IsValid = this.ValueIsValid();
                this.UpdateRelatedControls();
            }
        }

        /// <summary>
        /// Set focus on the edit panel control.
        /// </summary>
        public override void EditProperty()
        {
            // Focus goes to the folder text with its text selected, but only when it is enabled.
            if (this.uxFolderValue.Enabled)
            {
                this.uxFolderValue.SelectAll();
                this.uxFolderValue.Select();
            }
        }

        /// <summary>
        /// Edit an item that has focus in edit panel control.
        /// </summary>
        public override void EditValue()
        {
            // Each call moves focus one step along a fixed order. From generate-pages or anywhere
            // else, focus wraps back to the folder text through EditProperty.
            if (this.uxFolderValue.ContainsFocus)
            {
                this.uxBrowse.Focus();
                return;
            }
            if (this.uxBrowse.ContainsFocus)
            {
                this.uxVolumeValue.Focus();
                return;
            }
            if (this.uxVolumeValue.ContainsFocus)
            {
                this.uxClassificationValue.Focus();
                return;
            }
            if (this.uxClassificationValue.ContainsFocus)
            {
                this.uxGenerateText.Focus();
                return;
            }
            if (this.uxGenerateText.ContainsFocus)
            {
                this.uxIndexPages.Focus();
                return;
            }
            if (this.uxIndexPages.ContainsFocus)
            {
                this.uxGeneratePages.Focus();
                return;
            }

            this.EditProperty();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralInfoEditControl));
            this.uxFolderTitle = new System.Windows.Forms.Label();
            this.uxFolderValue = new SelneDorBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxVolumeTitle = new System.Windows.Forms.Label();
            this.uxVolumeValue = new System.Windows.Forms.ComboBox();
            this.uxGenerateText = new System.Windows.Forms.CheckBox();
            this.uxIndexPages = new System.Windows.Forms.CheckBox();
            this.uxClassificationValue = new System.Windows.Forms.ComboBox();
            this.uxClassificationTitle = new System.Windows.Forms.Label();
            this.uxGeneratePages = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxFolderTitle
            // 
            resources.ApplyResources(this.uxFolderTitle, "uxFolderTitle");
            this.uxFolderTitle.Name = "uxFolderTitle";
            // 
            // uxFolderValue
            // 
            this.uxFolderValue.AllowDrop = true;
            resources.ApplyResources(this.uxFolderValue, "uxFolderValue");
            this.uxFolderValue.Name = "uxFolderValue";
            this.uxFolderValue.UseInternalContextMenu = true;
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.uxBrowse_Click);
            // 
            // uxVolumeTitle
            // 
            resources.ApplyResources(this.uxVolumeTitle, "uxVolumeTitle");
            this.uxVolumeTitle.Name = "uxVolumeTitle";
            // 
            // uxVolumeValue
            // 
            resources.ApplyResources(this.uxVolumeValue, "uxVolumeValue");
            this.uxVolumeValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxVolumeValue.FormattingEnabled = true;
            this.uxVolumeValue.Name = "uxVolumeValue";
            // 
            // uxGenerateText
            // 
            resources.ApplyResources(this.uxGenerateText, "uxGenerateText");
            this.uxGenerateText.Name = "uxGenerateText";
            this.uxGenerateText.UseVisualStyleBackColor = true;
            // 
            // uxIndexPages
            // 
            resources.ApplyResources(this.uxIndexPages, "uxIndexPages");
            this.uxIndexPages.Name = "uxIndexPages";
            this.uxIndexPages.UseVisualStyleBackColor = true;
            // 
            // uxClassificationValue
            // 
            resources.ApplyResources(this.uxClassificationValue, "uxClassificationValue");
            this.uxClassificationValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxClassificationValue.FormattingEnabled = true;
            this.uxClassificationValue.Name = "uxClassificationValue";
            // 
            // uxClassificationTitle
            // 
            resources.ApplyResources(this.uxClassificationTitle, "uxClassificationTitle");
            this.uxClassificationTitle.Name = "uxClassificationTitle";
            // 
            // uxGeneratePages
            // 
            resources.ApplyResources(this.uxGeneratePages, "uxGeneratePages");
            this.uxGeneratePages.Name = "uxGeneratePages";
            this.uxGeneratePages.UseVisualStyleBackColor = true;
            // 
            // GeneralInfoEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxGeneratePages);
            this.Controls.Add(this.uxClassificationValue);
            this.Controls.Add(this.uxClassificationTitle);
            this.Controls.Add(this.uxIndexPages);
            this.Controls.Add(this.uxGenerateText);
            this.Controls.Add(this.uxVolumeValue);
            this.Controls.Add(this.uxVolumeTitle);
            this.Controls.Add(this.uxFolderTitle);
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.uxFolderValue);
            this.Name = "GeneralInfoEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Private members
        /// <summary>
        /// The cached <see cref="IGeneralService"/>.
        /// </summary>
        private IGeneralService generalService;
        /// <summary>
        /// The icontainer which contains this object.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The list of validation errors.
        /// </summary>
        private List<string> validationErrors = new List<string>();
        /// <summary>
        /// The folder title label.
        /// </summary>
        private System.Windows.Forms.Label uxFolderTitle;
        /// <summary>
        /// The folder path textbox.
        /// </summary>
        private SelneDorBox uxFolderValue;
        /// <summary>
        /// The folder browse button.
        /// </summary>
        private System.Windows.Forms.Button uxBrowse;
        /// <summary>
        /// The volume title label.
        /// </summary>
        private System.Windows.Forms.Label uxVolumeTitle;
        /// <summary>
        /// The volume drop list.
        /// </summary>
        private System.Windows.Forms.ComboBox uxVolumeValue;
        /// <summary>
        /// The generate text checkbox.
        /// </summary>
        private System.Windows.Forms.CheckBox uxGenerateText;
        /// <summary>
        /// The index pages checkbox.
        /// </summary>
        private System.Windows.Forms.CheckBox uxIndexPages;
        /// <summary>
        /// The classification drop list .
        /// </summary>
        private System.Windows.Forms.ComboBox uxClassificationValue;
        /// <summary>
        /// The classification title label.
        /// </summary>
        private System.Windows.Forms.Label uxClassificationTitle;
        /// <summary>
        /// The generate Obnevio pages checkbox.
        /// </summary>
        private System.Windows.Forms.CheckBox uxGeneratePages;
        #endregion
    }
}
