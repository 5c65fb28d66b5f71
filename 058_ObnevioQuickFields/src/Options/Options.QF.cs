/*
 * Two option pages for the Quick Fields settings. One binds eight check boxes to the export and
 * import flags on QFSettings.Current; the other maps the help method, the help ping flag and the
 * tips flag onto three check boxes. Both pages follow the same cycle: the first OnBeforeShow
 * copies the settings into the controls, OnApplyChanges copies the controls back into
 * QFSettings.Current, and OnCancelChanges reloads the controls from the settings. Each page's
 * valuesLoaded flag stays false during that first load, so the CheckedChanged handlers do not call
 * SetDirty for changes made by the code itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.UI;


namespace Obnevio.QuickFields.Options
{
    // inside the namespace, so the name is not taken by the Obnevio.HelpProviderMethod of the same assembly
    using HelpProviderMethod = Obnevio.Project.HelpProviderMethod;

    #region Export/Import Session Options

    [SROptionGroup("OptionGroup_Application", "QuickFields")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Low)]
    [OptionRank(90)]
    [Obnevio.ComponentModel.HelpTopic(Keyword = @"Options - Quick Fields - ImportExport")]
    public class ExportOptions : OptionsPageBase
    {
        /// <summary>
        /// Stays false until the first SetValuesToUI has run; OptionChanged checks it so that
        /// filling the boxes at first show does not mark the page dirty.
        /// </summary>
        private bool valuesLoaded = false;

        #region Constructor

        public ExportOptions()
        {
            this.InitializeComponent();
            // The Icon constructor with a size picks the 16 by 16 image from the icon resource.
            // ToBitmap makes a separate bitmap, so the icon can be disposed at the end of the
            // using block while Image keeps the bitmap.
            using (Icon genericIcon = new Icon(Resources.ExportSession, new Size(16, 16)))
            {
                this.Image = genericIcon.ToBitmap();
            }
        }

        #endregion Constructor

        #region Events

        protected override void OnBeforeShow()
        {
            // Loads the settings only on the first show, so later shows keep whatever the user has
            // changed but not yet applied or cancelled.
            if (!valuesLoaded)
            {
                SetValuesToUI();
                // Set after the load, not before, so the CheckedChanged events raised by
                // SetValuesToUI find the flag false and skip SetDirty.
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        protected override void OnApplyChanges()
        {
            // Writes the controls into the shared QFSettings.Current before the base class
            // finishes the apply.
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        protected override void OnCancelChanges()
        {
            // Reverts the boxes to the values still held in QFSettings.Current, discarding edits
            // made since the last apply.
            SetValuesToUI();
            base.OnCancelChanges();
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Copies the four export and four import flags into their check boxes; GetValuesFromUI is
        /// its exact inverse, and the two must stay in step when a flag is added.
        /// </summary>
        private void SetValuesToUI()
        {
            uxExportPanes.Checked = QFSettings.Current.ExportPanes;
            uxExportShortcuts.Checked = QFSettings.Current.ExportShortcuts;
            uxExportToolbars.Checked = QFSettings.Current.ExportToolbars;
            uxExportGlobalOptions.Checked = QFSettings.Current.ExportGlobals;

            uxImportPanes.Checked = QFSettings.Current.ImportPanes;
            uxImportShortcuts.Checked = QFSettings.Current.ImportShortcuts;
            uxImportToolbars.Checked = QFSettings.Current.ImportToolbars;
            uxImportGlobalOptions.Checked = QFSettings.Current.ImportGlobals;
        }

        private void GetValuesFromUI()
        {
            QFSettings.Current.ExportPanes = uxExportPanes.Checked;
            QFSettings.Current.ExportShortcuts = uxExportShortcuts.Checked;
            QFSettings.Current.ExportToolbars = uxExportToolbars.Checked;
            QFSettings.Current.ExportGlobals = uxExportGlobalOptions.Checked;

            QFSettings.Current.ImportPanes = uxImportPanes.Checked;
            QFSettings.Current.ImportShortcuts = uxImportShortcuts.Checked;
            QFSettings.Current.ImportToolbars = uxImportToolbars.Checked;
            QFSettings.Current.ImportGlobals = uxImportGlobalOptions.Checked;
        }

        #endregion Methods

        #region Handlers

        /// <summary>
        /// This is a generic hook for when any option changes on this page
        /// </summary>
        private void OptionChanged(object sender, EventArgs e)
        {
            // All eight check boxes route CheckedChanged here; before the first load finishes,
            // changes come from code and are ignored.
            if (valuesLoaded) 
            {
                SetDirty();
            }
        }

        #endregion Handlers

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private GroupBox uxExportOptionsGroup;
        private CheckBox uxExportPanes;
        private CheckBox uxExportToolbars;
        private CheckBox uxExportShortcuts;
        private CheckBox uxExportGlobalOptions;
        private Label lblImportOptions;
        private GroupBox uxImportOptionsGroup;
        private Label label1;
        private CheckBox uxImportGlobalOptions;
        private CheckBox uxImportShortcuts;
        private CheckBox uxImportToolbars;
        private CheckBox uxImportPanes;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ExportOptions));
            this.uxExportOptionsGroup = new System.Windows.Forms.GroupBox();
            this.lblImportOptions = new System.Windows.Forms.Label();
            this.uxExportGlobalOptions = new System.Windows.Forms.CheckBox();
            this.uxExportShortcuts = new System.Windows.Forms.CheckBox();
            this.uxExportToolbars = new System.Windows.Forms.CheckBox();
            this.uxExportPanes = new System.Windows.Forms.CheckBox();
            this.uxImportOptionsGroup = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxImportGlobalOptions = new System.Windows.Forms.CheckBox();
            this.uxImportShortcuts = new System.Windows.Forms.CheckBox();
            this.uxImportToolbars = new System.Windows.Forms.CheckBox();
            this.uxImportPanes = new System.Windows.Forms.CheckBox();
            this.uxExportOptionsGroup.SuspendLayout();
            this.uxImportOptionsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxExportOptionsGroup
            // 
            resources.ApplyResources(this.uxExportOptionsGroup, "uxExportOptionsGroup");
            this.uxExportOptionsGroup.Controls.Add(this.lblImportOptions);
            this.uxExportOptionsGroup.Controls.Add(this.uxExportGlobalOptions);
            this.uxExportOptionsGroup.Controls.Add(this.uxExportShortcuts);
            this.uxExportOptionsGroup.Controls.Add(this.uxExportToolbars);
            this.uxExportOptionsGroup.Controls.Add(this.uxExportPanes);
            this.uxExportOptionsGroup.Name = "uxExportOptionsGroup";
            this.uxExportOptionsGroup.TabStop = false;
            // 
            // lblImportOptions
            // 
            resources.ApplyResources(this.lblImportOptions, "lblImportOptions");
            this.lblImportOptions.Name = "lblImportOptions";
            // 
            // uxExportGlobalOptions
            // 
            resources.ApplyResources(this.uxExportGlobalOptions, "uxExportGlobalOptions");
            this.uxExportGlobalOptions.Name = "uxExportGlobalOptions";
            this.uxExportGlobalOptions.UseVisualStyleBackColor = true;
            this.uxExportGlobalOptions.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxExportShortcuts
            // 
            resources.ApplyResources(this.uxExportShortcuts, "uxExportShortcuts");
            this.uxExportShortcuts.Name = "uxExportShortcuts";
            this.uxExportShortcuts.UseVisualStyleBackColor = true;
            this.uxExportShortcuts.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxExportToolbars
            // 
            resources.ApplyResources(this.uxExportToolbars, "uxExportToolbars");
            this.uxExportToolbars.Name = "uxExportToolbars";
            this.uxExportToolbars.UseVisualStyleBackColor = true;
            this.uxExportToolbars.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxExportPanes
            // 
            resources.ApplyResources(this.uxExportPanes, "uxExportPanes");
            this.uxExportPanes.Name = "uxExportPanes";
            this.uxExportPanes.UseVisualStyleBackColor = true;
            this.uxExportPanes.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxImportOptionsGroup
            // 
            resources.ApplyResources(this.uxImportOptionsGroup, "uxImportOptionsGroup");
            this.uxImportOptionsGroup.Controls.Add(this.label1);
            this.uxImportOptionsGroup.Controls.Add(this.uxImportGlobalOptions);
            this.uxImportOptionsGroup.Controls.Add(this.uxImportShortcuts);
            this.uxImportOptionsGroup.Controls.Add(this.uxImportToolbars);
            this.uxImportOptionsGroup.Controls.Add(this.uxImportPanes);
            this.uxImportOptionsGroup.Name = "uxImportOptionsGroup";
            this.uxImportOptionsGroup.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxImportGlobalOptions
            // 
            resources.ApplyResources(this.uxImportGlobalOptions, "uxImportGlobalOptions");
            this.uxImportGlobalOptions.Name = "uxImportGlobalOptions";
            this.uxImportGlobalOptions.UseVisualStyleBackColor = true;
            this.uxImportGlobalOptions.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxImportShortcuts
            // 
            resources.ApplyResources(this.uxImportShortcuts, "uxImportShortcuts");
            this.uxImportShortcuts.Name = "uxImportShortcuts";
            this.uxImportShortcuts.UseVisualStyleBackColor = true;
            this.uxImportShortcuts.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxImportToolbars
            // 
            resources.ApplyResources(this.uxImportToolbars, "uxImportToolbars");
            this.uxImportToolbars.Name = "uxImportToolbars";
            this.uxImportToolbars.UseVisualStyleBackColor = true;
            this.uxImportToolbars.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // uxImportPanes
            // 
            resources.ApplyResources(this.uxImportPanes, "uxImportPanes");
            this.uxImportPanes.Name = "uxImportPanes";
            this.uxImportPanes.UseVisualStyleBackColor = true;
            this.uxImportPanes.CheckedChanged += new System.EventHandler(this.OptionChanged);
            // 
            // ExportOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxImportOptionsGroup);
            this.Controls.Add(this.uxExportOptionsGroup);
            this.Name = "ExportOptions";
            this.uxExportOptionsGroup.ResumeLayout(false);
            this.uxExportOptionsGroup.PerformLayout();
            this.uxImportOptionsGroup.ResumeLayout(false);
            this.uxImportOptionsGroup.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
        #endregion Windows Forms Designer generated code
    }

    #endregion Export/Import Session Options

    #region Help Options

    [SROptionGroup("OptionGroup_Application", "QuickFields")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Low)]
    [OptionRank(80)]
    [Obnevio.ComponentModel.HelpTopic(Keyword = @"Options - Quick Fields - Help")]
    public class HelpOptions : OptionsPageBase
    {
        /// <summary>
        /// Same role as in ExportOptions: false until the first SetValuesToUI, and checked by all
        /// three CheckedChanged handlers.
        /// </summary>
        private bool valuesLoaded = false;

        #region Constructor

        public HelpOptions()
        {
            this.InitializeComponent();
            using (Icon genericIcon = new Icon(Resources.HelpOptions, new Size(16, 16)))
            {
                this.Image = genericIcon.ToBitmap();
            }
        }

        #endregion Constructor

        #region Events

        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                SetValuesToUI();
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        protected override void OnCancelChanges()
        {
            // Reloads from QFSettings.Current; if the stored method is still Unknown or
            // NotChecked, this switches ThreeState back on and puts the box back into its
            // indeterminate state.
            SetValuesToUI();
            base.OnCancelChanges();
        }

        #endregion Events

        #region Methods

        private void SetValuesToUI()
        {
            // Maps the stored help method onto one check box. Local and Unavailable show
            // unchecked, and Web shows checked. Unknown and NotChecked switch on ThreeState and
            // show the indeterminate mark, meaning no choice has been made yet. For example, a
            // stored NotChecked shows the box half-filled. Any other value leaves the box as it
            // was.
            switch (QFSettings.Current.HelpMethod)
            {
                case HelpProviderMethod.Local:
                case HelpProviderMethod.Unavailable:
                    this.uxOnlineHelp.Checked = false;
                    break;
                case HelpProviderMethod.Web:
                    this.uxOnlineHelp.Checked = true;
                    break;
                case HelpProviderMethod.Unknown:
                case HelpProviderMethod.NotChecked:
                    this.uxOnlineHelp.ThreeState = true;
                    this.uxOnlineHelp.CheckState = CheckState.Indeterminate;
                    break;
            }

            this.uxCheckTheTubes.Checked = QFSettings.Current.CanCheckForInternetHelpPing;

            this.uxDisableTips.Checked = QFSettings.Current.DisableTips;
        }

        private void GetValuesFromUI()
        {
            // While the box is still three-state the user has not touched it, so HelpMethod is
            // left as stored; for example, NotChecked stays NotChecked. Otherwise checked means
            // Web and unchecked means Local, so this method never writes Unavailable, Unknown or
            // NotChecked.
            if (!uxOnlineHelp.ThreeState)
            {
                if (uxOnlineHelp.Checked)
                {
                    QFSettings.Current.HelpMethod = HelpProviderMethod.Web;
                }
                else
                {
                    QFSettings.Current.HelpMethod = HelpProviderMethod.Local;
                }
            }

            QFSettings.Current.CanCheckForInternetHelpPing = this.uxCheckTheTubes.Checked;

            QFSettings.Current.DisableTips = this.uxDisableTips.Checked;
        }

        #endregion Methods

        #region Handlers

        private void HandleCheckTheTubes_CheckedChanged(object sender, EventArgs e)
        {
            // Marks the page dirty only after the first load, as in the other handlers.
            if (valuesLoaded) SetDirty();
        }

        private void HandleOnlineHelpCheckChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                // Leaving three-state mode on the first user change means GetValuesFromUI will
                // write Web or Local from the plain Checked value. Further clicks then toggle only
                // between checked and unchecked.
                uxOnlineHelp.ThreeState = false;
                SetDirty();
            }
        }

        #endregion Handlers

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private GroupBox groupBox1;
        private CheckBox uxCheckTheTubes;
        private CheckBox uxOnlineHelp;
        private CheckBox uxDisableTips;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxDisableTips = new System.Windows.Forms.CheckBox();
            this.uxOnlineHelp = new System.Windows.Forms.CheckBox();
            this.uxCheckTheTubes = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxDisableTips);
            this.groupBox1.Controls.Add(this.uxOnlineHelp);
            this.groupBox1.Controls.Add(this.uxCheckTheTubes);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxDisableTips
            // 
            resources.ApplyResources(this.uxDisableTips, "uxDisableTips");
            this.uxDisableTips.Name = "uxDisableTips";
            this.uxDisableTips.UseVisualStyleBackColor = true;
            this.uxDisableTips.CheckedChanged += new System.EventHandler(this.uxDisableTips_CheckedChanged);
            // 
            // uxOnlineHelp
            // 
            resources.ApplyResources(this.uxOnlineHelp, "uxOnlineHelp");
            this.uxOnlineHelp.Name = "uxOnlineHelp";
            this.uxOnlineHelp.UseVisualStyleBackColor = true;
            this.uxOnlineHelp.CheckedChanged += new System.EventHandler(this.HandleOnlineHelpCheckChanged);
            // 
            // uxCheckTheTubes
            // 
            resources.ApplyResources(this.uxCheckTheTubes, "uxCheckTheTubes");
            this.uxCheckTheTubes.Name = "uxCheckTheTubes";
            this.uxCheckTheTubes.UseVisualStyleBackColor = true;
            this.uxCheckTheTubes.CheckedChanged += new System.EventHandler(this.HandleCheckTheTubes_CheckedChanged);
            // 
            // HelpOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "HelpOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        #endregion Windows Forms Designer generated code

        private void uxDisableTips_CheckedChanged(object sender, EventArgs e)
        {
            // Same guard as the other handlers: changes to the tips box count only after the first
            // load.
            if (valuesLoaded)
            {
                SetDirty();
                return;
            }
        }
    }

    #endregion Help Options
}
