/*
 * Binds the processing-results settings in QFSettings.Current to seven check boxes on an options
 * page. The controls are filled from the settings on first show and again on Cancel, and the
 * settings are written back only on OK. Every check box change marks the page dirty. Each of the
 * three logging boxes also enables or disables its matching show-pane box, so a pane option can be
 * changed only while that message kind is being logged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.QuickFields.Options
{
    /// <summary>
    /// Options for the Processing Result Panel.
    /// </summary>
    [SROptionGroup("OptionGroup_Application", "QuickFields")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.External)]
    [OptionRank(75)]
    [HelpTopic(Keyword = "Options - Quick Fields - Processing Information Pane")]
    public partial class ProcessResultsOptions : OptionsPageBase
    {
        /// <summary>
        /// Guards OnBeforeShow so settings are copied into the controls only on the first show;
        /// later shows keep whatever the user left there, and Cancel is what resets them.
        /// </summary>
        bool valuesLoaded = false; // flag indicating whether UI values have been set

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ProcessResultsOptions"/> class.
        /// </summary>
        public ProcessResultsOptions()
        {
            InitializeComponent();

            // The icon is loaded at 16x16 and turned into a bitmap; the using block disposes the
            // icon while the bitmap it produced stays as the page image.
            using (Icon icon = new Icon(Resources.ProcessResultsPaneOptions, new Size(16, 16)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        #region Loading and saving values

        /// <summary>
        /// Called before the system options dialog is displayed.
        /// </summary>
        protected override void OnBeforeShow()
        {
            if (false == this.valuesLoaded)
            {
                this.SetValuesToUI();
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        /// <summary>
        /// Called when <b>OK</b> is clicked in the system options dialog.
        /// </summary>
        protected override void OnApplyChanges()
        {
            this.GetValuesFromUI();
            base.OnApplyChanges();
        }

        /// <summary>
        /// Called when <b>Cancel</b> is clicked in the system options dialog.
        /// </summary>
        protected override void OnCancelChanges()
        {
            // Reloads the controls from the stored settings so unapplied edits are discarded and
            // the next show starts from saved values.
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        private void SetValuesToUI()
        {
            this.uxLogErrors.Checked = QFSettings.Current.LogErrorsToProcessResults;
            this.uxLogWarnings.Checked = QFSettings.Current.LogWarningsToProcessResults;
            this.uxLogMessages.Checked = QFSettings.Current.LogMessagesToProcessResults;
            this.uxShowPaneOnError.Checked = QFSettings.Current.ShowProcessResultsPaneOnError;
            // Each pane box is enabled only while its log box is checked, matching what
            // HandleLogErrorsCheckedChanged and its two siblings keep up during edits.
            this.uxShowPaneOnError.Enabled = this.uxLogErrors.Checked;
            this.uxShowPaneOnWarning.Checked = QFSettings.Current.ShowProcessResultsPaneOnWarning;
            this.uxShowPaneOnWarning.Enabled = this.uxLogWarnings.Checked;
            this.uxShowPaneOnMessage.Checked = QFSettings.Current.ShowProcessResultsPaneOnMessage;
            this.uxShowPaneOnMessage.Enabled = this.uxLogMessages.Checked;
            this.uxAutoClearExistingResults.Checked = QFSettings.Current.AutoClearExistingProcessResults;
        }

        private void GetValuesFromUI()
        {
            // Every box is saved as shown, including a pane box that is disabled, so its last
            // checked state is kept for when logging is turned back on.
            QFSettings.Current.LogErrorsToProcessResults = this.uxLogErrors.Checked;
            QFSettings.Current.LogWarningsToProcessResults = this.uxLogWarnings.Checked;
            QFSettings.Current.LogMessagesToProcessResults = this.uxLogMessages.Checked;
            QFSettings.Current.ShowProcessResultsPaneOnError = this.uxShowPaneOnError.Checked;
            QFSettings.Current.ShowProcessResultsPaneOnWarning = this.uxShowPaneOnWarning.Checked;
            QFSettings.Current.ShowProcessResultsPaneOnMessage = this.uxShowPaneOnMessage.Checked;
            QFSettings.Current.AutoClearExistingProcessResults = this.uxAutoClearExistingResults.Checked;
        }

        private void HandleCheckedChanged(object sender, EventArgs e)
        {
            // Setting any Checked value, including from SetValuesToUI, raises this through the
            // designer wiring and marks the page as changed.
            this.SetDirty();
        }

        private void HandleLogErrorsCheckedChanged(object sender, EventArgs e)
        {
            // Example: unchecking log errors disables show-pane-on-error but leaves its check
            // mark, then the change is recorded as dirty.
            uxShowPaneOnError.Enabled = uxLogErrors.Checked;
            this.HandleCheckedChanged(sender, e);
        }

        private void HandleLogWarningsCheckedChanged(object sender, EventArgs e)
        {
            uxShowPaneOnWarning.Enabled = uxLogWarnings.Checked;
            this.HandleCheckedChanged(sender, e);
        }

        private void HandleLogMessagesCheckedChanged(object sender, EventArgs e)
        {
            uxShowPaneOnMessage.Enabled = uxLogMessages.Checked;
            this.HandleCheckedChanged(sender, e);
        }

        #endregion
    }
}
