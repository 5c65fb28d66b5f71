/*
 * Shows the general Quick Fields settings from QFSettings.Current on an options page, copying them
 * into the controls on the first show and back into the settings on apply. Cancel reloads the
 * controls from the settings, which throws away any edits. The valuesLoaded flag is shared by
 * every change handler, so control events raised during the first load do not mark the page dirty.
 * The page can also clear stored prompts, and it disables itself for some session display modes.
 */
using System;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.Options
{
    /// <summary>
    /// An option page for editing general Quick Fields options.
    /// </summary>
    [SROptionGroup("OptionGroup_Application", "QuickFields")]
    [Obnevio.UI.OptionGroupPriority(Obnevio.UI.OptionPriorityAttribute.OptionPriority.Medium)]
    [Obnevio.UI.OptionRank(10)]
    [Obnevio.ComponentModel.HelpTopic(Keyword = "Options - Quick Fields - General")]
    public class GeneralOptions : Obnevio.UI.OptionsPageBase
    {
        /// <summary>
        /// Initializes a new instance of the GeneralOptions class.
        /// </summary>
        public GeneralOptions()
        {
            // Creates the controls and wires their event handlers, so it has to run before the
            // icon and the combo items below touch any control.
            this.InitializeComponent();

            // The bitmap is taken from a 16x16 version of the resource icon, and the icon is then
            // disposed by the using block.
            using (System.Drawing.Icon tbIcon = new System.Drawing.Icon(Resources.GeneralOptions, new System.Drawing.Size(16, 16)))
            {
                this.Image = tbIcon.ToBitmap();
            }

            // The order of these items matters: index 0 means administrator and index 1 means
            // operator. SetValuesToUI and GetValuesFromUI both map OpenSessionsAsAdmin to index 0
            // for true and index 1 for false.
            this.uxOpenAsAdmin.Items.Add(Resources.Administrator);
            this.uxOpenAsAdmin.Items.Add(Resources.Operator);

            // Starts the page clean after construction.
            this.IsDirty = false;
        }

        /// <summary>
        /// Stays false until the first SetValuesToUI call finishes, and each change handler checks
        /// it before calling SetDirty.
        /// </summary>
        private bool valuesLoaded;

        /// <summary>
        /// Fills the list of default sessions and loads the current settings before the page is shown.
        /// </summary>
        protected override void OnBeforeShow()
        {
            // Populate the list of default session
            if (this.uxDefaultSession.Items.Count == 0)
            {
                // The list is filled only while it is empty, so showing the page again adds no
                // duplicate entries and keeps the sessions from the first show.
                foreach (RecentSessionInformation info in QFSessionManager.Instance.RecentSessions)
                {
                    this.uxDefaultSession.Items.Add(info);
                }
            }

            // If the values have not loaded, load them from settings.
            if (!this.valuesLoaded)
            {
                // Runs after the session list is filled, so the stored default session can be
                // matched to an item in the list.
                this.SetValuesToUI();
                // Set only after loading, so the CheckedChanged and ValueChanged events fired by
                // the load leave the page clean.
                this.valuesLoaded = true;
            }

            base.OnBeforeShow();
        }

        /// <summary>
        /// Records changes to options on the user interface.
        /// </summary>
        protected override void OnApplyChanges()
        {
            // Copies the control values into the settings before the base class finishes the
            // apply.
            this.GetValuesFromUI();
            base.OnApplyChanges();
        }

        /// <summary>
        /// Resets any changes to options on the user interface.
        /// </summary>
        protected override void OnCancelChanges()
        {
            // Reads the stored settings back into the controls, which discards any unsaved edits.
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <param name="e">A cancellation event.</param>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
        }

        private void SetValuesToUI()
        {
            this.uxConfirmDelete.Checked = QFSettings.Current.ConfirmDelete;

            this.uxAutoSave.Checked = QFSettings.Current.AutoSaveEnabled;
            this.uxAutoSaveFrequency.Value = QFSettings.Current.AutoSaveFrequency;

            this.uxJPGCompression.Checked = QFSettings.Current.UseJPEGCompression;
            this.uxJPGQuality.Value = QFSettings.Current.JPGQuality;

            // The checkbox is ticked only when both the flag and a stored session are present. If
            // the stored session matches no list item, the checkbox stays ticked and the current
            // selection is left as it is.
            if (QFSettings.Current.LoadDefaultSession && QFSettings.Current.DefaultSession != null)
            {
                this.uxUseDefaultSession.Checked = true;

                RecentSessionInformation defaultSession = QFSettings.Current.DefaultSession;
                foreach (RecentSessionInformation info in this.uxDefaultSession.Items)
                {
                    if (info.Equals(defaultSession))
                    {
                        this.uxDefaultSession.SelectedItem = info;
                        break;
                    }
                }
            }
            else
            {
                this.uxUseDefaultSession.Checked = false;
                this.uxDefaultSession.SelectedItem = null;
            }

            this.uxLargeIcons.Checked = QFSettings.Current.LargeToolbarIcons;
            this.uxTextIcons.Checked = QFSettings.Current.ShowToolbarText;
            // For example, a stored true selects index 0 (Administrator) and a stored false
            // selects index 1 (Operator).
            this.uxOpenAsAdmin.SelectedIndex = QFSettings.Current.OpenSessionsAsAdmin ? 0 : 1;

            // The reset button is enabled only while stored prompt values exist.
            this.uxPromptButton.Enabled = BaseProject.Settings.Prompts.HasValues;

            // With no current session, or with an embedded one, the page's Enabled state is not
            // touched. In any other mode the page is enabled only for Administrator, so an
            // Operator session disables the whole page.
            if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Embedded)
            {
                this.Enabled = (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator);
            }
        }

        private void GetValuesFromUI()
        {
            QFSettings.Current.ConfirmDelete = this.uxConfirmDelete.Checked;

            QFSettings.Current.AutoSaveEnabled = this.uxAutoSave.Checked;
            // The decimal is cast to an int. The designer limits this control to the range 1 to
            // 1440.
            QFSettings.Current.AutoSaveFrequency = (int)this.uxAutoSaveFrequency.Value;

            // Saved as true only when the box is ticked and a session is actually selected. A
            // ticked box with no selection saves false.
            QFSettings.Current.LoadDefaultSession = this.uxUseDefaultSession.Checked &&
                                                    this.uxDefaultSession.SelectedItem is RecentSessionInformation;

            QFSettings.Current.UseJPEGCompression = this.uxJPGCompression.Checked;
            QFSettings.Current.JPGQuality = (int)this.uxJPGQuality.Value;

            // When loading is off, the stored session is cleared so that no stale value stays
            // behind.
            if (QFSettings.Current.LoadDefaultSession)
            {
                QFSettings.Current.DefaultSession = this.uxDefaultSession.SelectedItem as RecentSessionInformation;
            }
            else
            {
                QFSettings.Current.DefaultSession = null;
            }

            QFSettings.Current.LargeToolbarIcons = this.uxLargeIcons.Checked;
            QFSettings.Current.ShowToolbarText = this.uxTextIcons.Checked;
            // Only index 0 counts as true, matching the item order set in the constructor.
            QFSettings.Current.OpenSessionsAsAdmin = this.uxOpenAsAdmin.SelectedIndex == 0;
        }

        private void HandleAutoSaveCheckChanged(object sender, EventArgs e)
        {
            // The frequency box and its unit label follow the checkbox, so they are greyed out
            // whenever autosave is off.
            this.uxAutoSaveFrequency.Enabled = this.uxAutoSave.Checked;
            this.uxAutoSaveUnit.Enabled = this.uxAutoSave.Checked;

            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        private void HandleDefaultSessionCheckChanged(object sender, EventArgs e)
        {
            if (this.uxUseDefaultSession.Checked)
            {
                this.uxDefaultSession.Enabled = true;

                // Ticking the box selects the first session if none is selected. With an empty
                // list the index stays -1, so GetValuesFromUI saves LoadDefaultSession as false.
                if (this.uxDefaultSession.Items.Count > 0 && this.uxDefaultSession.SelectedIndex == -1)
                {
                    this.uxDefaultSession.SelectedIndex = 0;
                }
            }
            else
            {
                this.uxDefaultSession.Enabled = false;
            }

            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        private void HandleDefaultSessionSelectionChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
                // The tooltip is updated with the selected text only after the first load, just
                // like the dirty flag.
                this.uxAutoOpenTooltip.SetToolTip(this.uxDefaultSession, this.uxDefaultSession.Text);
            }
        }

        private void HandleResetPromptsClicked(object sender, EventArgs e)
        {
            // Stored prompts are cleared only when the user answers Yes.
            if (Obnevio.UI.RtlMessageBox.Show(this, Resources.ResetPrompts, "Quick Fields",
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                BaseProject.Settings.Prompts.ClearSettings(true);
            }

            // The button state is refreshed whatever the answer, so it turns off once no prompt
            // values are left.
            this.uxPromptButton.Enabled = BaseProject.Settings.Prompts.HasValues;
        }

        private void HandleUseJpgCompressionChanged(object sender, EventArgs e)
        {
            this.uxJPGQuality.Enabled = this.uxJPGCompression.Checked;
            // The quality box is enabled only while compression is ticked. The shared handler then
            // marks the page dirty.
            this.HandleValueChanged(sender, e);
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        private void uxTestQFServerConnection_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container, which owns the tooltip, is disposed only on an explicit dispose and
            // not during finalization.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox groupBox1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralOptions));
            this.uxJPGCompression = new System.Windows.Forms.CheckBox();
            this.uxPromptButton = new System.Windows.Forms.Button();
            this.uxDefaultSession = new System.Windows.Forms.ComboBox();
            this.uxUseDefaultSession = new System.Windows.Forms.CheckBox();
            this.uxConfirmDelete = new System.Windows.Forms.CheckBox();
            this.uxAutoSaveContainer = new Obnevio.UI.FlowPanel();
            this.uxAutoSaveUnit = new System.Windows.Forms.Label();
            this.uxAutoSave = new System.Windows.Forms.CheckBox();
            this.uxAutoSaveFrequency = new Obnevio.UI.LfNumericUpDown();
            this.uxOpenAsAdminContainer = new Obnevio.UI.FlowPanel();
            this.uxOpenAsAdminLabel = new System.Windows.Forms.Label();
            this.uxOpenAsAdmin = new System.Windows.Forms.ComboBox();
            this.uxJPGCompressionContainer = new Obnevio.UI.FlowPanel();
            this.uxJPGCompressionLabel = new System.Windows.Forms.Label();
            this.uxJPGQuality = new Obnevio.UI.LfNumericUpDown();
            this.uxTextIcons = new System.Windows.Forms.CheckBox();
            this.uxLargeIcons = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxAutoOpenTooltip = new System.Windows.Forms.ToolTip(this.components);
            groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.uxAutoSaveContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxAutoSaveFrequency)).BeginInit();
            this.uxOpenAsAdminContainer.SuspendLayout();
            this.uxJPGCompressionContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxJPGQuality)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this.uxJPGCompression);
            groupBox1.Controls.Add(this.uxPromptButton);
            groupBox1.Controls.Add(this.uxDefaultSession);
            groupBox1.Controls.Add(this.uxUseDefaultSession);
            groupBox1.Controls.Add(this.uxConfirmDelete);
            groupBox1.Controls.Add(this.uxAutoSaveContainer);
            groupBox1.Controls.Add(this.uxOpenAsAdminContainer);
            groupBox1.Controls.Add(this.uxJPGCompressionContainer);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // uxJPGCompression
            // 
            resources.ApplyResources(this.uxJPGCompression, "uxJPGCompression");
            this.uxJPGCompression.Name = "uxJPGCompression";
            this.uxJPGCompression.UseVisualStyleBackColor = true;
            this.uxJPGCompression.CheckedChanged += new System.EventHandler(this.HandleUseJpgCompressionChanged);
            // 
            // uxPromptButton
            // 
            resources.ApplyResources(this.uxPromptButton, "uxPromptButton");
            this.uxPromptButton.Name = "uxPromptButton";
            this.uxPromptButton.UseVisualStyleBackColor = true;
            this.uxPromptButton.Click += new System.EventHandler(this.HandleResetPromptsClicked);
            // 
            // uxDefaultSession
            // 
            resources.ApplyResources(this.uxDefaultSession, "uxDefaultSession");
            this.uxDefaultSession.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDefaultSession.FormattingEnabled = true;
            this.uxDefaultSession.Name = "uxDefaultSession";
            this.uxDefaultSession.SelectedIndexChanged += new System.EventHandler(this.HandleDefaultSessionSelectionChanged);
            // 
            // uxUseDefaultSession
            // 
            resources.ApplyResources(this.uxUseDefaultSession, "uxUseDefaultSession");
            this.uxUseDefaultSession.Name = "uxUseDefaultSession";
            this.uxUseDefaultSession.UseVisualStyleBackColor = true;
            this.uxUseDefaultSession.CheckedChanged += new System.EventHandler(this.HandleDefaultSessionCheckChanged);
            // 
            // uxConfirmDelete
            // 
            resources.ApplyResources(this.uxConfirmDelete, "uxConfirmDelete");
            this.uxConfirmDelete.Name = "uxConfirmDelete";
            this.uxConfirmDelete.UseVisualStyleBackColor = true;
            this.uxConfirmDelete.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxAutoSaveContainer
            // 
            resources.ApplyResources(this.uxAutoSaveContainer, "uxAutoSaveContainer");
            this.uxAutoSaveContainer.ArrangeByTabOrder = true;
            this.uxAutoSaveContainer.Controls.Add(this.uxAutoSaveUnit);
            this.uxAutoSaveContainer.Controls.Add(this.uxAutoSave);
            this.uxAutoSaveContainer.Controls.Add(this.uxAutoSaveFrequency);
            this.uxAutoSaveContainer.Name = "uxAutoSaveContainer";
            // 
            // uxAutoSaveUnit
            // 
            resources.ApplyResources(this.uxAutoSaveUnit, "uxAutoSaveUnit");
            this.uxAutoSaveUnit.Name = "uxAutoSaveUnit";
            // 
            // uxAutoSave
            // 
            resources.ApplyResources(this.uxAutoSave, "uxAutoSave");
            this.uxAutoSave.Checked = true;
            this.uxAutoSave.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxAutoSave.Name = "uxAutoSave";
            this.uxAutoSave.UseVisualStyleBackColor = true;
            this.uxAutoSave.CheckedChanged += new System.EventHandler(this.HandleAutoSaveCheckChanged);
            // 
            // uxAutoSaveFrequency
            // 
            resources.ApplyResources(this.uxAutoSaveFrequency, "uxAutoSaveFrequency");
            this.uxAutoSaveFrequency.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this.uxAutoSaveFrequency.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxAutoSaveFrequency.Name = "uxAutoSaveFrequency";
            this.uxAutoSaveFrequency.UseCustomContextMenu = true;
            this.uxAutoSaveFrequency.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.uxAutoSaveFrequency.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxOpenAsAdminContainer
            // 
            resources.ApplyResources(this.uxOpenAsAdminContainer, "uxOpenAsAdminContainer");
            this.uxOpenAsAdminContainer.ArrangeByTabOrder = true;
            this.uxOpenAsAdminContainer.Controls.Add(this.uxOpenAsAdminLabel);
            this.uxOpenAsAdminContainer.Controls.Add(this.uxOpenAsAdmin);
            this.uxOpenAsAdminContainer.Name = "uxOpenAsAdminContainer";
            // 
            // uxOpenAsAdminLabel
            // 
            resources.ApplyResources(this.uxOpenAsAdminLabel, "uxOpenAsAdminLabel");
            this.uxOpenAsAdminLabel.Name = "uxOpenAsAdminLabel";
            // 
            // uxOpenAsAdmin
            // 
            this.uxOpenAsAdmin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxOpenAsAdmin.FormattingEnabled = true;
            resources.ApplyResources(this.uxOpenAsAdmin, "uxOpenAsAdmin");
            this.uxOpenAsAdmin.Name = "uxOpenAsAdmin";
            this.uxOpenAsAdmin.SelectedIndexChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxJPGCompressionContainer
            // 
            resources.ApplyResources(this.uxJPGCompressionContainer, "uxJPGCompressionContainer");
            this.uxJPGCompressionContainer.ArrangeByTabOrder = true;
            this.uxJPGCompressionContainer.Controls.Add(this.uxJPGCompressionLabel);
            this.uxJPGCompressionContainer.Controls.Add(this.uxJPGQuality);
            this.uxJPGCompressionContainer.Name = "uxJPGCompressionContainer";
            // 
            // uxJPGCompressionLabel
            // 
            resources.ApplyResources(this.uxJPGCompressionLabel, "uxJPGCompressionLabel");
            this.uxJPGCompressionLabel.Name = "uxJPGCompressionLabel";
            // 
            // uxJPGQuality
            // 
            resources.ApplyResources(this.uxJPGQuality, "uxJPGQuality");
            this.uxJPGQuality.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxJPGQuality.Name = "uxJPGQuality";
            this.uxJPGQuality.UseCustomContextMenu = true;
            this.uxJPGQuality.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.uxJPGQuality.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxTextIcons
            // 
            resources.ApplyResources(this.uxTextIcons, "uxTextIcons");
            this.uxTextIcons.Name = "uxTextIcons";
            this.uxTextIcons.UseVisualStyleBackColor = true;
            this.uxTextIcons.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxLargeIcons
            // 
            resources.ApplyResources(this.uxLargeIcons, "uxLargeIcons");
            this.uxLargeIcons.Name = "uxLargeIcons";
            this.uxLargeIcons.UseVisualStyleBackColor = true;
            this.uxLargeIcons.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.uxTextIcons);
            this.groupBox2.Controls.Add(this.uxLargeIcons);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // GeneralOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(groupBox1);
            this.Name = "GeneralOptions";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.uxAutoSaveContainer.ResumeLayout(false);
            this.uxAutoSaveContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxAutoSaveFrequency)).EndInit();
            this.uxOpenAsAdminContainer.ResumeLayout(false);
            this.uxOpenAsAdminContainer.PerformLayout();
            this.uxJPGCompressionContainer.ResumeLayout(false);
            this.uxJPGCompressionContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxJPGQuality)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Owns the tooltip component so that Dispose can release it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxPromptButton;
        private System.Windows.Forms.ComboBox uxDefaultSession;
        private System.Windows.Forms.CheckBox uxUseDefaultSession;
        private System.Windows.Forms.CheckBox uxAutoSave;
        private Obnevio.UI.LfNumericUpDown uxAutoSaveFrequency;
        private System.Windows.Forms.Label uxAutoSaveUnit;
        private System.Windows.Forms.CheckBox uxConfirmDelete;
        private System.Windows.Forms.CheckBox uxTextIcons;
        private System.Windows.Forms.CheckBox uxLargeIcons;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label uxOpenAsAdminLabel;
        private System.Windows.Forms.ComboBox uxOpenAsAdmin;
        private System.Windows.Forms.CheckBox uxJPGCompression;
        private System.Windows.Forms.ToolTip uxAutoOpenTooltip;
        private Obnevio.UI.LfNumericUpDown uxJPGQuality;
        private System.Windows.Forms.Label uxJPGCompressionLabel;
        private Obnevio.UI.FlowPanel uxAutoSaveContainer;
        private Obnevio.UI.FlowPanel uxJPGCompressionContainer;
        private Obnevio.UI.FlowPanel uxOpenAsAdminContainer;
        #endregion
    }
}
