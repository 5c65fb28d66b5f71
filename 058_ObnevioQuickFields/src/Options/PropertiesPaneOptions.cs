/*
 * Binds the application settings in QFSettings.Current to a group of check boxes and a zone-unit
 * combo box on an options page. The constructor builds the controls and fills the combo box. The
 * first OnBeforeShow copies the settings into the controls, and OnCancelChanges copies them in
 * again. OnApplyChanges writes the controls back to the settings. If the configuration hide
 * setting changed, it also flags every document class in the current session and reloads the
 * property viewer. Change handlers mark the page dirty only after the first load, so filling the
 * controls from the settings does not count as an edit.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Collections;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.QuickFields.Options
{
    /// <summary>
    /// Options page for process tasks.
    /// </summary>
    [SROptionGroup("OptionGroup_Application", "QuickFields")]
    [OptionGroupPriorityAttribute(OptionPriorityAttribute.OptionPriority.Middle)]
    [OptionRank(60)]
    [HelpTopic(Keyword = "Options - Quick Fields - Tasks Pane")]
    public class PropertiesPaneOptions : OptionsPageBase
    {
        #region Private Variables
        /// <summary>
        /// Set to true right after the first SetValuesToUI. Until then HandleSetting_ValueChanged
        /// and uxUseMasterCategory_CheckedChanged skip SetDirty.
        /// </summary>
        private bool valuesLoaded = false;
        /// <summary>
        /// Set by GetValuesFromUI when the configuration hide setting differs from its check box.
        /// OnApplyChanges reads it to decide whether document classes need updating.
        /// </summary>
        private bool applyTemplateChange = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertiesPaneOptions()
        {
            InitializeComponent();

            // The icon is read at 16x16 and copied into a bitmap for Image. The using block
            // disposes the Icon, while the bitmap copy lives on.
            using (Icon icon = new Icon(Resources.PropertiesPaneOptions, new Size(16, 16)))
            {
                this.Image = icon.ToBitmap();
            }

            // Zone Unit Combo Box
            List<Pair<ZoneExUnitEnum, string>> lstClsIDs = new List<Pair<ZoneExUnitEnum, string>>();
            // Each Pair holds the enum value in First and the display text in Second. ValueMember
            // and DisplayMember bind to those names, so SelectedValue is the enum value itself.
            lstClsIDs.Add(new Pair<ZoneExUnitEnum, string>(Interop.BPINTERFACES10Lib.ZoneExUnitEnum.ZONE_UNIT_PIXELS, Resources.ZoneUnits_Pixels));
            lstClsIDs.Add(new Pair<ZoneExUnitEnum, string>(Interop.BPINTERFACES10Lib.ZoneExUnitEnum.ZONE_UNIT_PERCENTAGE, Resources.ZoneUnits_Percent));
            uxDefaultZoneUnit.ValueMember = "First";
            uxDefaultZoneUnit.DisplayMember = "Second";
            uxDefaultZoneUnit.DataSource = lstClsIDs;
        }

        #endregion

        #region Method Overrides

        /// <summary>
        /// OnBeforeShow.
        /// </summary>
        protected override void OnBeforeShow()
        {
            // Loading only on the first show means unapplied edits survive hiding and reshowing
            // the page.
            if (!valuesLoaded)
            {
                this.SetValuesToUI();
                this.valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        /// <summary>
        /// OnApplyChanges.
        /// </summary>
        protected override void OnApplyChanges()
        {
            // Must run before the flag check below, because GetValuesFromUI is what sets
            // applyTemplateChange.
            this.GetValuesFromUI();
            if (this.applyTemplateChange)
            {
                // Set the template changed flag (so that we update document classes)
                ISession activeSession = BPManager.Instance.CurrentSession;
                // With no session there are no classes to flag, but the property viewer can still
                // be reloaded below.
                if (activeSession != null)
                {
                    // Each class is flagged so its document properties are rebuilt under the new
                    // hide setting. Classes whose properties are not IObnevioDocumentProperties,
                    // or that have no fields, are skipped.
                    foreach (DocumentClass tmpclass in activeSession.ClassManager)
                    {
                        // The as cast gives null for other property types, and those classes are
                        // skipped.
                        IObnevioDocumentProperties templateProps = tmpclass.DocumentProperties as IObnevioDocumentProperties;
                        if (templateProps != null && templateProps.Fields != null)
                        {
                            templateProps.Fields.TemplateChanged = true;
                        }
                    }
                }
                // Refresh current property viewer (if we are showing document classes, this makes sure we get an update)
                if (BPManager.Instance.CurrentItem is DocumentClass)
                {
                    if (BPManager.Instance.PropertyViewer != null)
                    {
                        BPManager.Instance.PropertyViewer.Load(true);
                    }
                }
            }
            base.OnApplyChanges();
        }

        /// <summary>
        /// OnCancelChanges.
        /// </summary>
        protected override void OnCancelChanges()
        {
            // Reset values in UI
            this.SetValuesToUI();

            base.OnCancelChanges();
        }

        /// <summary>
        /// Copies each setting into its control. When this runs before valuesLoaded is set, the
        /// CheckedChanged events it raises do not mark the page dirty.
        /// </summary>
        private void SetValuesToUI()
        {
            this.uxShowWizardFirst.Checked = QFSettings.Current.ShowProcessWizardInitial;
            this.uxShowWizardAlways.Checked = QFSettings.Current.ShowProcessWizardAlways;
            this.uxDisableToolTips.Checked = QFSettings.Current.DisableProcessToolTips;
            this.uxUseMasterCategory.Checked = QFSettings.Current.UseProcessListMasterCategory;
            this.uxFadePropertiesView.Checked = QFSettings.Current.FadeProperties;
            this.uxAlwaysShowFields.Checked = QFSettings.Current.ShowFieldsTab;
            this.uxHideFromAdminInConfiguration.Checked = QFSettings.Current.HideMetadataFromAdminInConfiguration;
            this.uxHideFromAdminInRevision.Checked = QFSettings.Current.HideMetadataFromAdminInRevision;
            // The enum value selects the Pair whose First matches it, for example
            // ZONE_UNIT_PERCENTAGE selects the "Percent" entry.
            this.uxDefaultZoneUnit.SelectedValue = QFSettings.Current.DefaultZoneUnit;

            //Allow Config to only edit if admin
            if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Capture)
            {
                // The whole page is enabled only in Administrator mode. With no session, or in
                // Capture mode, Enabled keeps its current value.
                this.Enabled = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
            }

            this.uxAllowListEdit.Checked = QFSettings.Current.AllowListFieldEdit;
            this.uxShowDocClassSummaries.Checked = QFSettings.Current.ShowDocumentClassSummaries;
        }

        /// <summary>
        /// Writes each control back to QFSettings.Current. Only the configuration hide setting is
        /// compared before writing.
        /// </summary>
        private void GetValuesFromUI()
        {
            QFSettings.Current.ShowProcessWizardInitial = this.uxShowWizardFirst.Checked;
            QFSettings.Current.ShowProcessWizardAlways = this.uxShowWizardAlways.Checked;
            QFSettings.Current.DisableProcessToolTips = this.uxDisableToolTips.Checked;
            QFSettings.Current.UseProcessListMasterCategory = this.uxUseMasterCategory.Checked;
            QFSettings.Current.FadeProperties = this.uxFadePropertiesView.Checked;
            QFSettings.Current.ShowFieldsTab = this.uxAlwaysShowFields.Checked;
            // Unboxing expects an item to be selected. The DropDownList style prevents free text,
            // so the value is one of the two bound enum values.
            QFSettings.Current.DefaultZoneUnit = (ZoneExUnitEnum)this.uxDefaultZoneUnit.SelectedValue;

            // Example: the setting is false and the box is checked, so the setting becomes true
            // and the flag is raised. Equal values leave both the setting and the flag unchanged.
            if (QFSettings.Current.HideMetadataFromAdminInConfiguration != this.uxHideFromAdminInConfiguration.Checked)
            {
                // We need to apply template changes if the hide setting has changed
                QFSettings.Current.HideMetadataFromAdminInConfiguration = this.uxHideFromAdminInConfiguration.Checked;
                this.applyTemplateChange = true;
            }

            // The revision hide setting is written without a comparison and never raises the
            // template flag.
            QFSettings.Current.HideMetadataFromAdminInRevision = this.uxHideFromAdminInRevision.Checked;
            QFSettings.Current.AllowListFieldEdit = this.uxAllowListEdit.Checked;
            QFSettings.Current.ShowDocumentClassSummaries = this.uxShowDocClassSummaries.Checked;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Keeps "always" dependent on "first". Unchecking "first" disables "always" and clears it.
        /// </summary>
        private void uxShowWizardFirst_CheckedChanged(object sender, EventArgs e)
        {
            this.uxShowWizardAlways.Enabled = this.uxShowWizardFirst.Checked;

            if (this.uxShowWizardFirst.Checked == false && this.uxShowWizardAlways.Checked == true)
            {
                // This raises uxShowWizardAlways's own CheckedChanged, which also reaches
                // HandleSetting_ValueChanged.
                this.uxShowWizardAlways.Checked = false;
            }

            HandleSetting_ValueChanged(sender, e);
        }

        /// <summary>
        /// Shared by most controls, including the combo box through SelectedIndexChanged, so any
        /// edit after the first load enables applying.
        /// </summary>
        private void HandleSetting_ValueChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// Behaves the same as HandleSetting_ValueChanged, but is wired separately to
        /// uxUseMasterCategory.
        /// </summary>
        private void uxUseMasterCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }
        #endregion

        #region Windows Code
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;
        private CheckBox uxShowWizardAlways;
        private CheckBox uxShowWizardFirst;
        private CheckBox uxDisableToolTips;
        private CheckBox uxFadePropertiesView;
        private CheckBox uxAlwaysShowFields;
        private CheckBox uxHideFromAdminInConfiguration;
        private CheckBox uxHideFromAdminInRevision;
        private Label label1;
        private ComboBox uxDefaultZoneUnit;
        private Label uxZoneUnitLabel;
        private CheckBox uxAllowListEdit;
        private CheckBox uxShowDocClassSummaries;
        private CheckBox uxUseMasterCategory;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only when called from Dispose() and the container
            // exists, then lets the base class release the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies localized text and layout from the resources keyed by each
        /// control's name, and wires the change handlers. Layout stays suspended until every
        /// control has been added. uxShowWizardFirst is checked before its handler is attached, so
        /// that first change raises no event.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesPaneOptions));
            this.groupBox1 = new GroupBox();
            this.uxShowDocClassSummaries = new CheckBox();
            this.uxAllowListEdit = new CheckBox();
            this.uxDefaultZoneUnit = new ComboBox();
            this.uxZoneUnitLabel = new Label();
            this.label1 = new Label();
            this.uxHideFromAdminInConfiguration = new CheckBox();
            this.uxHideFromAdminInRevision = new CheckBox();
            this.uxFadePropertiesView = new CheckBox();
            this.uxAlwaysShowFields = new CheckBox();
            this.uxDisableToolTips = new CheckBox();
            this.uxShowWizardAlways = new CheckBox();
            this.uxShowWizardFirst = new CheckBox();
            this.uxUseMasterCategory = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxUseMasterCategory);
            this.groupBox1.Controls.Add(this.uxShowDocClassSummaries);
            this.groupBox1.Controls.Add(this.uxAllowListEdit);
            this.groupBox1.Controls.Add(this.uxDefaultZoneUnit);
            this.groupBox1.Controls.Add(this.uxZoneUnitLabel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.uxHideFromAdminInConfiguration);
            this.groupBox1.Controls.Add(this.uxHideFromAdminInRevision);
            this.groupBox1.Controls.Add(this.uxFadePropertiesView);
            this.groupBox1.Controls.Add(this.uxAlwaysShowFields);
            this.groupBox1.Controls.Add(this.uxDisableToolTips);
            this.groupBox1.Controls.Add(this.uxShowWizardAlways);
            this.groupBox1.Controls.Add(this.uxShowWizardFirst);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            //
            // uxShowDocClassSummaries
            //
            resources.ApplyResources(this.uxShowDocClassSummaries, "uxShowDocClassSummaries");
            this.uxShowDocClassSummaries.Name = "uxShowDocClassSummaries";
            this.uxShowDocClassSummaries.UseVisualStyleBackColor = true;
            this.uxShowDocClassSummaries.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxAllowListEdit
            //
            resources.ApplyResources(this.uxAllowListEdit, "uxAllowListEdit");
            this.uxAllowListEdit.Name = "uxAllowListEdit";
            this.uxAllowListEdit.UseVisualStyleBackColor = true;
            this.uxAllowListEdit.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxDefaultZoneUnit
            //
            this.uxDefaultZoneUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxDefaultZoneUnit.FormattingEnabled = true;
            resources.ApplyResources(this.uxDefaultZoneUnit, "uxDefaultZoneUnit");
            this.uxDefaultZoneUnit.Name = "uxDefaultZoneUnit";
            this.uxDefaultZoneUnit.SelectedIndexChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxZoneUnitLabel
            //
            resources.ApplyResources(this.uxZoneUnitLabel, "uxZoneUnitLabel");
            this.uxZoneUnitLabel.Name = "uxZoneUnitLabel";
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // uxHideFromAdminInConfiguration
            //
            resources.ApplyResources(this.uxHideFromAdminInConfiguration, "uxHideFromAdminInConfiguration");
            this.uxHideFromAdminInConfiguration.Name = "uxHideFromAdminInConfiguration";
            this.uxHideFromAdminInConfiguration.UseVisualStyleBackColor = true;
            this.uxHideFromAdminInConfiguration.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxHideFromAdminInRevision
            //
            resources.ApplyResources(this.uxHideFromAdminInRevision, "uxHideFromAdminInRevision");
            this.uxHideFromAdminInRevision.Name = "uxHideFromAdminInRevision";
            this.uxHideFromAdminInRevision.UseVisualStyleBackColor = true;
            this.uxHideFromAdminInRevision.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxFadePropertiesView
            //
            resources.ApplyResources(this.uxFadePropertiesView, "uxFadePropertiesView");
            this.uxFadePropertiesView.Name = "uxFadePropertiesView";
            this.uxFadePropertiesView.UseVisualStyleBackColor = true;
            this.uxFadePropertiesView.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxAlwaysShowFields
            //
            resources.ApplyResources(this.uxAlwaysShowFields, "uxAlwaysShowFields");
            this.uxAlwaysShowFields.Name = "uxAlwaysShowFields";
            this.uxAlwaysShowFields.UseVisualStyleBackColor = true;
            this.uxAlwaysShowFields.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxDisableToolTips
            //
            resources.ApplyResources(this.uxDisableToolTips, "uxDisableToolTips");
            this.uxDisableToolTips.Name = "uxDisableToolTips";
            this.uxDisableToolTips.UseVisualStyleBackColor = true;
            this.uxDisableToolTips.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxShowWizardAlways
            //
            resources.ApplyResources(this.uxShowWizardAlways, "uxShowWizardAlways");
            this.uxShowWizardAlways.Name = "uxShowWizardAlways";
            this.uxShowWizardAlways.UseVisualStyleBackColor = true;
            this.uxShowWizardAlways.CheckedChanged += new EventHandler(this.HandleSetting_ValueChanged);
            //
            // uxShowWizardFirst
            //
            resources.ApplyResources(this.uxShowWizardFirst, "uxShowWizardFirst");
            this.uxShowWizardFirst.Checked = true;
            this.uxShowWizardFirst.CheckState = CheckState.Checked;
            this.uxShowWizardFirst.Name = "uxShowWizardFirst";
            this.uxShowWizardFirst.UseVisualStyleBackColor = true;
            this.uxShowWizardFirst.CheckedChanged += new EventHandler(this.uxShowWizardFirst_CheckedChanged);
            //
            // uxUseMasterCategory
            //
            resources.ApplyResources(this.uxUseMasterCategory, "uxUseMasterCategory");
            this.uxUseMasterCategory.Name = "uxUseMasterCategory";
            this.uxUseMasterCategory.UseVisualStyleBackColor = true;
            this.uxUseMasterCategory.CheckedChanged += new EventHandler(this.uxUseMasterCategory_CheckedChanged);
            //
            // PropertiesPaneOptions
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PropertiesPaneOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
