/*
 * Shows the shared QFSettings.Current values in a set of controls and writes them back when
 * changes are applied. On first show, SetValuesToUI copies the settings into the controls once.
 * After that, each edit fires a change handler that calls SetDirty. OnApplyChanges copies the
 * controls back through GetValuesFromUI, while OnCancelChanges reloads from the settings and drops
 * unapplied edits. OnValidating rejects an output directory whose length plus 48 exceeds 246
 * characters. Some boxes gate others: token features enables the two underline boxes, and each
 * undo limit box enables its count.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Options
{
    [SROptionGroup("OptionGroup_Application", "QuickFields"), OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Second), OptionRank(100), HelpTopic(Keyword="Options - Quick Fields - Advanced")]
    public class AdvancedOptions : OptionsPageBase
    {
        /// <summary>
        /// Stays false until the first OnBeforeShow loads the settings, so later shows do not
        /// overwrite edits that were not yet applied.
        /// </summary>
        private bool valuesLoaded;
        private const int MAX_PATH = 260; // 0x104
        private IContainer components;
        private GroupBox groupBox1;
        private Button uxOutputDirectoryBrowse;
        private SelneDorBox uxOutputDirectory;
        private Label uxOutputDirectoryLabel;
        private CheckBox uxUnderlineInvalidTokens;
        private CheckBox uxEnableTokenTextBoxFeatures;
        private CheckBox uxUnderlineValidTokens;
        private RadioButton uxVB;
        private RadioButton uxCSharp;
        private Label uxScriptingLanguageLabel;
        private RadioButton uxPrompt;
        private CheckBox uxLimitGlobalUndo;
        private Label label3;
        private LfNumericUpDown uxGlobalUndoCount;
        private LfNumericUpDown uxItemUndoCount;
        private Label label4;
        private CheckBox uxLimitItemUndo;
        private CheckBox uxCheckEveryPage;
        private FlowPanel uxOutputDirectoryContainer;
        private FlowPanelWithLabels uxScriptingLanguageContainer;
        private FlowPanel uxLimitGlobalUndoContainer;
        private FlowPanel uxLimitItemUndoContainer;

        public AdvancedOptions()
        {
            this.InitializeComponent();
            // The icon is requested at 16 by 16 and converted to a bitmap that the page keeps. The
            // icon itself is disposed as soon as the conversion finishes.
            using (Icon image = new Icon(Resources.AdvancedOptions, new Size(0x10, 0x10)))
            {
                this.Image = image.ToBitmap();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three radio buttons map to the nullable language: VB or C# when one of those is
        /// checked, otherwise null, which is the state uxPrompt represents. The decimal counts are
        /// cast to int; InitializeComponent bounds both controls to 1 through 999.
        /// </summary>
        private void GetValuesFromUI()
        {
            if (this.uxVB.Checked)
            {
                QFSettings.Current.DefaultScriptLanguage = new ScriptLanguage?(ScriptLanguage.VB);
            }
            else if (this.uxCSharp.Checked)
            {
                QFSettings.Current.DefaultScriptLanguage = new ScriptLanguage?(ScriptLanguage.CSharp);
            }
            else
            {
                QFSettings.Current.DefaultScriptLanguage = null;
            }
            QFSettings.Current.OutputDirectory = this.uxOutputDirectory.Text;
            QFSettings.Current.EnableTokenTextBoxFeatures = this.uxEnableTokenTextBoxFeatures.Checked;
            QFSettings.Current.UnderlineInvalidTokens = this.uxUnderlineInvalidTokens.Checked;
            QFSettings.Current.UnderlineValidTokens = this.uxUnderlineValidTokens.Checked;
            QFSettings.Current.LimitGlobalTransactions = this.uxLimitGlobalUndo.Checked;
            QFSettings.Current.LimitItemTransactions = this.uxLimitItemUndo.Checked;
            QFSettings.Current.MaximumGlobalTransactions = (int)this.uxGlobalUndoCount.Value;
            QFSettings.Current.MaximumItemTransactions = (int)this.uxItemUndoCount.Value;
            QFSettings.Current.LegacyFieldTokenBehavior = this.uxCheckEveryPage.Checked;
        }

        /// <summary>
        /// The dialog starts at the typed path if it exists, and at the stored setting otherwise. A
        /// chosen path longer than 246 characters (0xf6) shows an error and leaves the text box as
        /// it was. An accepted path goes into the box and marks the page dirty. Cancelling the
        /// dialog changes nothing.
        /// </summary>
        private void HandleOutputDirectoryBrowseClicked(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (System.IO.Directory.Exists(this.uxOutputDirectory.Text))
                {
                    dialog.SelectedPath = this.uxOutputDirectory.Text;
                }
                else
                {
                    dialog.SelectedPath = QFSettings.Current.OutputDirectory;
                }
                if (dialog.ShowDialog(base.FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    if (dialog.SelectedPath.Length > 0xf6)
                    {
                        BPManager.ShowErrorBox(Resources.InvalidPathError);
                    }
                    else
                    {
                        this.uxOutputDirectory.Text = dialog.SelectedPath;
                        base.SetDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Both undo counts take values from 1 to 999 and start at 10 (global) and 5 (item). Token
        /// features and invalid-token underlining start checked. Layout stays suspended, and the
        /// numeric controls stay in BeginInit, until every property is set; only then is each one
        /// resumed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AdvancedOptions));
            this.groupBox1 = new GroupBox();
            this.uxCheckEveryPage = new CheckBox();
            this.uxUnderlineValidTokens = new CheckBox();
            this.uxUnderlineInvalidTokens = new CheckBox();
            this.uxEnableTokenTextBoxFeatures = new CheckBox();
            this.uxOutputDirectoryContainer = new FlowPanel();
            this.uxOutputDirectoryLabel = new Label();
            this.uxOutputDirectory = new SelneDorBox();
            this.uxOutputDirectoryBrowse = new Button();
            this.uxScriptingLanguageContainer = new FlowPanelWithLabels();
            this.uxPrompt = new RadioButton();
            this.uxVB = new RadioButton();
            this.uxCSharp = new RadioButton();
            this.uxScriptingLanguageLabel = new Label();
            this.uxLimitGlobalUndoContainer = new FlowPanel();
            this.uxLimitGlobalUndo = new CheckBox();
            this.label3 = new Label();
            this.uxGlobalUndoCount = new LfNumericUpDown();
            this.uxLimitItemUndoContainer = new FlowPanel();
            this.uxLimitItemUndo = new CheckBox();
            this.label4 = new Label();
            this.uxItemUndoCount = new LfNumericUpDown();
            this.groupBox1.SuspendLayout();
            this.uxOutputDirectoryContainer.SuspendLayout();
            this.uxScriptingLanguageContainer.SuspendLayout();
            this.uxLimitGlobalUndoContainer.SuspendLayout();
            this.uxGlobalUndoCount.BeginInit();
            this.uxLimitItemUndoContainer.SuspendLayout();
            this.uxItemUndoCount.BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxCheckEveryPage);
            this.groupBox1.Controls.Add(this.uxUnderlineValidTokens);
            this.groupBox1.Controls.Add(this.uxUnderlineInvalidTokens);
            this.groupBox1.Controls.Add(this.uxEnableTokenTextBoxFeatures);
            this.groupBox1.Controls.Add(this.uxOutputDirectoryContainer);
            this.groupBox1.Controls.Add(this.uxScriptingLanguageContainer);
            this.groupBox1.Controls.Add(this.uxLimitGlobalUndoContainer);
            this.groupBox1.Controls.Add(this.uxLimitItemUndoContainer);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            resources.ApplyResources(this.uxCheckEveryPage, "uxCheckEveryPage");
            this.uxCheckEveryPage.AutoEllipsis = true;
            this.uxCheckEveryPage.Name = "uxCheckEveryPage";
            this.uxCheckEveryPage.UseVisualStyleBackColor = true;
            this.uxCheckEveryPage.CheckedChanged += new EventHandler(this.uxCheckEveryPage_CheckedChanged);
            resources.ApplyResources(this.uxUnderlineValidTokens, "uxUnderlineValidTokens");
            this.uxUnderlineValidTokens.Name = "uxUnderlineValidTokens";
            this.uxUnderlineValidTokens.UseVisualStyleBackColor = true;
            this.uxUnderlineValidTokens.CheckedChanged += new EventHandler(this.uxUnderlineValidTokens_CheckedChanged);
            resources.ApplyResources(this.uxUnderlineInvalidTokens, "uxUnderlineInvalidTokens");
            this.uxUnderlineInvalidTokens.Checked = true;
            this.uxUnderlineInvalidTokens.CheckState = CheckState.Checked;
            this.uxUnderlineInvalidTokens.Name = "uxUnderlineInvalidTokens";
            this.uxUnderlineInvalidTokens.UseVisualStyleBackColor = true;
            this.uxUnderlineInvalidTokens.CheckedChanged += new EventHandler(this.uxUnderlineInvalidTokens_CheckedChanged);
            resources.ApplyResources(this.uxEnableTokenTextBoxFeatures, "uxEnableTokenTextBoxFeatures");
            this.uxEnableTokenTextBoxFeatures.Checked = true;
            this.uxEnableTokenTextBoxFeatures.CheckState = CheckState.Checked;
            this.uxEnableTokenTextBoxFeatures.Name = "uxEnableTokenTextBoxFeatures";
            this.uxEnableTokenTextBoxFeatures.UseVisualStyleBackColor = true;
            this.uxEnableTokenTextBoxFeatures.CheckedChanged += new EventHandler(this.uxEnableTokenTextBoxFeatures_CheckedChanged);
            resources.ApplyResources(this.uxOutputDirectoryContainer, "uxOutputDirectoryContainer");
            this.uxOutputDirectoryContainer.ArrangeByTabOrder = true;
            this.uxOutputDirectoryContainer.Controls.Add(this.uxOutputDirectoryLabel);
            this.uxOutputDirectoryContainer.Controls.Add(this.uxOutputDirectory);
            this.uxOutputDirectoryContainer.Controls.Add(this.uxOutputDirectoryBrowse);
            this.uxOutputDirectoryContainer.Name = "uxOutputDirectoryContainer";
            this.uxOutputDirectoryContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Wide | FlowPanel.AutoResize.Normal | FlowPanel.AutoResize.Narrow;
            resources.ApplyResources(this.uxOutputDirectoryLabel, "uxOutputDirectoryLabel");
            this.uxOutputDirectoryLabel.Name = "uxOutputDirectoryLabel";
            resources.ApplyResources(this.uxOutputDirectory, "uxOutputDirectory");
            this.uxOutputDirectory.Name = "uxOutputDirectory";
            this.uxOutputDirectory.UseInternalContextMenu = true;
            this.uxOutputDirectory.TextChanged += new EventHandler(this.uxOutputDirectory_TextChanged);
            resources.ApplyResources(this.uxOutputDirectoryBrowse, "uxOutputDirectoryBrowse");
            this.uxOutputDirectoryBrowse.Name = "uxOutputDirectoryBrowse";
            this.uxOutputDirectoryBrowse.UseVisualStyleBackColor = true;
            this.uxOutputDirectoryBrowse.Click += new EventHandler(this.HandleOutputDirectoryBrowseClicked);
            resources.ApplyResources(this.uxScriptingLanguageContainer, "uxScriptingLanguageContainer");
            this.uxScriptingLanguageContainer.Control1 = this.uxPrompt;
            this.uxScriptingLanguageContainer.Control2 = this.uxVB;
            this.uxScriptingLanguageContainer.Control3 = this.uxCSharp;
            this.uxScriptingLanguageContainer.Controls.Add(this.uxPrompt);
            this.uxScriptingLanguageContainer.Controls.Add(this.uxVB);
            this.uxScriptingLanguageContainer.Controls.Add(this.uxCSharp);
            this.uxScriptingLanguageContainer.Controls.Add(this.uxScriptingLanguageLabel);
            this.uxScriptingLanguageContainer.Label1 = this.uxScriptingLanguageLabel;
            this.uxScriptingLanguageContainer.MinimumControlWidth = 0;
            this.uxScriptingLanguageContainer.Name = "uxScriptingLanguageContainer";
            resources.ApplyResources(this.uxPrompt, "uxPrompt");
            this.uxPrompt.Name = "uxPrompt";
            this.uxPrompt.TabStop = true;
            this.uxPrompt.UseVisualStyleBackColor = true;
            this.uxPrompt.CheckedChanged += new EventHandler(this.uxPrompt_CheckedChanged);
            resources.ApplyResources(this.uxVB, "uxVB");
            this.uxVB.Name = "uxVB";
            this.uxVB.TabStop = true;
            this.uxVB.UseVisualStyleBackColor = true;
            this.uxVB.CheckedChanged += new EventHandler(this.uxVB_CheckedChanged);
            resources.ApplyResources(this.uxCSharp, "uxCSharp");
            this.uxCSharp.Name = "uxCSharp";
            this.uxCSharp.TabStop = true;
            this.uxCSharp.UseVisualStyleBackColor = true;
            this.uxCSharp.CheckedChanged += new EventHandler(this.uxCSharp_CheckedChanged);
            resources.ApplyResources(this.uxScriptingLanguageLabel, "uxScriptingLanguageLabel");
            this.uxScriptingLanguageLabel.Name = "uxScriptingLanguageLabel";
            resources.ApplyResources(this.uxLimitGlobalUndoContainer, "uxLimitGlobalUndoContainer");
            this.uxLimitGlobalUndoContainer.ArrangeByTabOrder = true;
            this.uxLimitGlobalUndoContainer.Controls.Add(this.uxLimitGlobalUndo);
            this.uxLimitGlobalUndoContainer.Controls.Add(this.label3);
            this.uxLimitGlobalUndoContainer.Controls.Add(this.uxGlobalUndoCount);
            this.uxLimitGlobalUndoContainer.Name = "uxLimitGlobalUndoContainer";
            this.uxLimitGlobalUndoContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Normal | FlowPanel.AutoResize.Narrow;
            resources.ApplyResources(this.uxLimitGlobalUndo, "uxLimitGlobalUndo");
            this.uxLimitGlobalUndo.Name = "uxLimitGlobalUndo";
            this.uxLimitGlobalUndo.UseVisualStyleBackColor = true;
            this.uxLimitGlobalUndo.CheckedChanged += new EventHandler(this.uxLimitGlobalUndo_CheckedChanged);
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.uxGlobalUndoCount, "uxGlobalUndoCount");
            this.uxGlobalUndoCount.Maximum = new decimal(new int[] { 0x3e7, 0, 0, 0 });
            this.uxGlobalUndoCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxGlobalUndoCount.Name = "uxGlobalUndoCount";
            this.uxGlobalUndoCount.UseCustomContextMenu = true;
            this.uxGlobalUndoCount.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxGlobalUndoCount.ValueChanged += new EventHandler(this.uxGlobalUndoCount_ValueChanged);
            resources.ApplyResources(this.uxLimitItemUndoContainer, "uxLimitItemUndoContainer");
            this.uxLimitItemUndoContainer.ArrangeByTabOrder = true;
            this.uxLimitItemUndoContainer.Controls.Add(this.uxLimitItemUndo);
            this.uxLimitItemUndoContainer.Controls.Add(this.label4);
            this.uxLimitItemUndoContainer.Controls.Add(this.uxItemUndoCount);
            this.uxLimitItemUndoContainer.Name = "uxLimitItemUndoContainer";
            this.uxLimitItemUndoContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Normal | FlowPanel.AutoResize.Narrow;
            resources.ApplyResources(this.uxLimitItemUndo, "uxLimitItemUndo");
            this.uxLimitItemUndo.Name = "uxLimitItemUndo";
            this.uxLimitItemUndo.UseVisualStyleBackColor = true;
            this.uxLimitItemUndo.CheckedChanged += new EventHandler(this.uxLimitItemUndo_CheckedChanged);
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.uxItemUndoCount, "uxItemUndoCount");
            this.uxItemUndoCount.Maximum = new decimal(new int[] { 0x3e7, 0, 0, 0 });
            this.uxItemUndoCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxItemUndoCount.Name = "uxItemUndoCount";
            this.uxItemUndoCount.UseCustomContextMenu = true;
            this.uxItemUndoCount.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.uxItemUndoCount.ValueChanged += new EventHandler(this.uxItemUndoCount_ValueChanged);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBox1);
            base.Name = "AdvancedOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.uxOutputDirectoryContainer.ResumeLayout(false);
            this.uxOutputDirectoryContainer.PerformLayout();
            this.uxScriptingLanguageContainer.ResumeLayout(false);
            this.uxScriptingLanguageContainer.PerformLayout();
            this.uxLimitGlobalUndoContainer.ResumeLayout(false);
            this.uxLimitGlobalUndoContainer.PerformLayout();
            this.uxGlobalUndoCount.EndInit();
            this.uxLimitItemUndoContainer.ResumeLayout(false);
            this.uxLimitItemUndoContainer.PerformLayout();
            this.uxItemUndoCount.EndInit();
            base.ResumeLayout(false);
        }

        protected override void OnApplyChanges()
        {
            this.GetValuesFromUI();
            base.OnApplyChanges();
        }

        protected override void OnBeforeShow()
        {
            if (!this.valuesLoaded)
            {
                this.SetValuesToUI();
                this.valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        /// <summary>
        /// Reloading from QFSettings.Current discards unapplied edits. valuesLoaded stays true, so
        /// the next show does not load again.
        /// </summary>
        protected override void OnCancelChanges()
        {
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        /// <summary>
        /// The text length plus 38 plus 10 must not exceed 246. A 198-character path gives 246 and
        /// passes; 199 gives 247 and fails. On failure the stored directory is put back and
        /// e.Cancel is set, after the base validation has already run.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if ((this.uxOutputDirectory.Text.Length + 38 + 10) > 0xf6)
            {
                BPManager.ShowErrorBox(Resources.InvalidPathError);
                this.uxOutputDirectory.Text = QFSettings.Current.OutputDirectory;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Setting Checked or Value on each control fires its change handler, so loading also calls
        /// SetDirty. With a null language only uxPrompt ends up checked, because a lifted ==
        /// against null is false for both of the other comparisons.
        /// </summary>
        private void SetValuesToUI()
        {
            this.uxPrompt.Checked = !QFSettings.Current.DefaultScriptLanguage.HasValue;
            this.uxCSharp.Checked = QFSettings.Current.DefaultScriptLanguage == ScriptLanguage.CSharp;
            this.uxVB.Checked = QFSettings.Current.DefaultScriptLanguage == ScriptLanguage.VB;
            this.uxOutputDirectory.Text = QFSettings.Current.OutputDirectory;
            this.uxEnableTokenTextBoxFeatures.Checked = QFSettings.Current.EnableTokenTextBoxFeatures;
            this.uxUnderlineInvalidTokens.Checked = QFSettings.Current.UnderlineInvalidTokens;
            this.uxUnderlineValidTokens.Checked = QFSettings.Current.UnderlineValidTokens;
            this.uxLimitGlobalUndo.Checked = QFSettings.Current.LimitGlobalTransactions;
            this.uxLimitItemUndo.Checked = QFSettings.Current.LimitItemTransactions;
            this.uxGlobalUndoCount.Value = QFSettings.Current.MaximumGlobalTransactions;
            this.uxItemUndoCount.Value = QFSettings.Current.MaximumItemTransactions;
            this.uxCheckEveryPage.Checked = QFSettings.Current.LegacyFieldTokenBehavior;
            // With no session, or a User session, Enabled is left unchanged. Any other display
            // mode enables the page only for Administrator.
            if ((QFManager.CurrentSession != null) && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.User))
            {
                base.Enabled = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
            }
        }

        /// <summary>
        /// This handler and the similar ones below only call SetDirty, so any edit to a setting
        /// control marks the page as changed.
        /// </summary>
        private void uxCheckEveryPage_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxCSharp_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxEnableTokenTextBoxFeatures_CheckedChanged(object sender, EventArgs e)
        {
            // The underline options can be edited only while token features are on. Their checked
            // state is kept and saved either way.
            this.uxUnderlineInvalidTokens.Enabled = this.uxEnableTokenTextBoxFeatures.Checked;
            this.uxUnderlineValidTokens.Enabled = this.uxEnableTokenTextBoxFeatures.Checked;
            base.SetDirty();
        }

        private void uxGlobalUndoCount_ValueChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxItemUndoCount_ValueChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxLimitGlobalUndo_CheckedChanged(object sender, EventArgs e)
        {
            // The global count can be edited only while its limit is on, but GetValuesFromUI still
            // saves the count when the limit is off.
            this.uxGlobalUndoCount.Enabled = this.uxLimitGlobalUndo.Checked;
            base.SetDirty();
        }

        private void uxLimitItemUndo_CheckedChanged(object sender, EventArgs e)
        {
            // Same gating as the global count, applied to the per-item undo count.
            this.uxItemUndoCount.Enabled = this.uxLimitItemUndo.Checked;
            base.SetDirty();
        }

        private void uxOutputDirectory_TextChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxPrompt_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxShowProcessProfiles_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxUnderlineInvalidTokens_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxUnderlineValidTokens_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }

        private void uxVB_CheckedChanged(object sender, EventArgs e)
        {
            base.SetDirty();
        }
    }
}
