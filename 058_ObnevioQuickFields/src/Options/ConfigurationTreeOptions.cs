/*
 * Binds four check boxes to flags on QFSettings.Current, whose values pass both ways through
 * SetValuesToUI and GetValuesFromUI. The dialog's show, apply and cancel hooks drive that flow:
 * settings are read in on first show, written back on apply and read in again on cancel. Each
 * check box change marks the page dirty, and the auto-test box also gates the zone box.
 */
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Options
{
    [SROptionGroup("OptionGroup_Application", "QuickFields"),
    OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Priority10),
    OptionRank(30),
    HelpTopic(Keyword = "Options - Quick Fields - Configuration Pane")]
    public partial class ConfigurationTreeOptions : OptionsPageBase
    {
        private GroupBox groupBox2;
        private CheckBox uxAutoTestZones;
        private CheckBox uxAutoTest;
        private CheckBox uxAutoSelectProperties;
        private CheckBox uxCollapseDocumentClasses;


        /// <summary>
        /// Set after the first load so that showing the page again keeps edits the user has not yet
        /// applied.
        /// </summary>
        bool valuesLoaded = false;

        public ConfigurationTreeOptions() : base()
        {
            InitializeComponent();

            // The icon is built at 16x16 and then disposed by the using block, so only the copied
            // Bitmap outlives it.
            using (System.Drawing.Icon QuickFieldsOptionIcon = new System.Drawing.Icon(Properties.Resources.ConfigurationTreeOptions, 16, 16))
            {
                // transfer the Icon to a Bitmap
                this.Image = QuickFieldsOptionIcon.ToBitmap();
            }
        }


        /// <summary>
        /// This function will be called after the constructor and prior to the Options Dialog being
        ///   shown.
        /// </summary>
        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                this.SetValuesToUI();
                valuesLoaded = true;
            }

            base.OnBeforeShow();
        }


        /// <summary>
        /// This function will be called when the top level options dialog receives an Apply message
        /// </summary>
        protected override void OnApplyChanges()
        {
            this.GetValuesFromUI();
            base.OnApplyChanges();
        }


        /// <summary>
        /// This function will be called when the top level options dialog receives a cancel message
        /// </summary>
        protected override void OnCancelChanges()
        {
            // Reloading from QFSettings.Current returns the boxes to the stored values, discarding
            // unapplied edits.
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        private void SetValuesToUI()
        {
            // Setting Checked to a new value raises CheckedChanged, so the handlers below,
            // SetDirty included, also run during loading.
            uxAutoSelectProperties.Checked = QFSettings.Current.SelectPropertiesOnSelect;
            uxCollapseDocumentClasses.Checked = QFSettings.Current.CollapseDocumentClasses;
            uxAutoTest.Checked = QFSettings.Current.AutoTestProcess;
            uxAutoTestZones.Checked = QFSettings.Current.AutoTestProcessZone;
            
            if (QFManager.CurrentSession != null)
            {
                // With no session, or a Standalone one, Enabled is left as it is; otherwise only
                // Administrator mode keeps the page usable.
                if (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Standalone)
                    this.Enabled = (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator);
            }
        }

        private void GetValuesFromUI()
        {
            QFSettings.Current.SelectPropertiesOnSelect = uxAutoSelectProperties.Checked;
            QFSettings.Current.CollapseDocumentClasses = uxCollapseDocumentClasses.Checked;
            QFSettings.Current.AutoTestProcess = uxAutoTest.Checked;
            QFSettings.Current.AutoTestProcessZone = uxAutoTestZones.Checked;
        }







        private void uxAutoTest_CheckedChanged(object sender, System.EventArgs e)
        {
            uxAutoTestZones.Enabled = uxAutoTest.Checked;

            // Zone testing is cleared whenever auto-test is turned off, so zone testing is never
            // stored as on while auto-test is off.
            if (!uxAutoTest.Checked && uxAutoTestZones.Checked)
            {
                uxAutoTestZones.Checked = false;
            }


            this.SetDirty();

        }

        private void uxAutoTestZones_CheckedChanged(object sender, System.EventArgs e)
        {
            this.SetDirty();

        }

        private void uxCollapseDocumentClasses_CheckedChanged(object sender, System.EventArgs e)
        {
            this.SetDirty();
        }

        private void uxAutoSelectProperties_CheckedChanged(object sender, System.EventArgs e)
        {
            this.SetDirty();

        }
    }
}
