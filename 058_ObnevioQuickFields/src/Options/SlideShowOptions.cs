/*
 * Implements an options-dialog page that edits slide-show settings: full screen, seconds per
 * slide, fit to height or width, and what happens at the end of a document (next document, loop or
 * stop). The page works on a SessionSlideShowSettings object that a host passes in through Value,
 * or on QFSettings.Current.SlideShow if none is passed in. SetValuesToUI copies that object into
 * the controls and GetValuesFromUI copies the controls back. The valuesLoaded flag stops the first
 * load from marking the page dirty. Applying changes also marks the current session modified,
 * because these settings are saved with the session.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Options
{
    [SROptionGroup("OptionGroup_Session", "QFSessionIcon")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.OptionPriority_Low)]
    [OptionRank(40)]
    [SRDisplayName("SlideShowOptions")]
    [SRDescription("SlideShowOptionsDesc")]
    [SRBitmap("SlideShow")]
    [HelpTopic(Keyword = "Options - Current Session - Slide Show")]
    public class SlideShowOptions : OptionsPageBase, IHostedOptionsPage
    {
        /// <summary>
        /// Set true after the first SetValuesToUI in OnBeforeShow. Until then, control events
        /// raised while the values are loaded do not call SetDirty.
        /// </summary>
        private bool valuesLoaded;
        /// <summary>
        /// Object supplied by a host through Value; while null, Settings falls back to the global
        /// session settings.
        /// </summary>
        private SessionSlideShowSettings hostedSettings;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox uxFullScreen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox uxSlideDuration;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton uxScaleHeight;
        private System.Windows.Forms.RadioButton uxScaleWidth;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton uxNextDocument;
        private Obnevio.UI.LfNumericUpDown uxLoopCount;
        private System.Windows.Forms.RadioButton uxLoop;
        private System.Windows.Forms.ComboBox uxLoopProgression;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton uxStop;

        public SlideShowOptions()
        {
            InitializeComponent();
            // The list holds boxed decimals, so GetValuesFromUI can cast SelectedItem straight to
            // decimal. Matching a stored value uses decimal equality, which ignores trailing
            // zeros: a stored 1.0 selects 1.00M, while 4.0 matches no entry.
            uxSlideDuration.Items.AddRange(new object[] {
            0.25M,
            0.50M,
            0.75M,
            1.00M,
            1.50M,
            2.00M,
            3.00M,
            5.0M,
            10.0M,
            30.0M,
            60.0M});

            // Load option page icon
            using (Icon icon = new Icon(Resources.SlideShow, new Size(16, 16)))
            {
                // The using block disposes the Icon; the page keeps the separate bitmap made by
                // ToBitmap.
                this.Image = icon.ToBitmap();
            }
        }

        #region IHostedOptionsPage Interface Implementation

        Obnevio.UI.OptionsPageBase Obnevio.UI.IHostedOptionsPage.OptionControl
        {
            get { return this; }
        }

        /// <summary>
        /// Reading Value writes the current control state into the settings object before returning
        /// it.
        /// </summary>
        public object Value
        {
            get
            {
                // When the options dialog is closing it calls the "Collect()" method which uses this property. 
                GetValuesFromUI();
                return Settings;
            }
            set
            {
                // Anything that is not a SessionSlideShowSettings becomes null here, so the page
                // then edits QFSettings.Current.SlideShow instead.
                hostedSettings = value as SessionSlideShowSettings;
                SetValuesToUI();
            }
        }

        protected virtual SessionSlideShowSettings Settings
        {
            get
            {
                if (hostedSettings == null)
                {
                    return QFSettings.Current.SlideShow;
                }
                return hostedSettings;
            }
        }

        object Obnevio.UI.IHostedOptionsPage.CreateDefaultOptionsObject()
        {
            return new SessionSlideShowSettings();
        }

        /// <summary>
        /// A null value fails the type test and also throws ArgumentException.
        /// </summary>
        object Obnevio.UI.IHostedOptionsPage.CloneOptionsObject(object value)
        {
            if (value is SessionSlideShowSettings)
            {
                return ((SessionSlideShowSettings)value).Clone();
            }
            else
            {
                throw new System.ArgumentException(string.Format("value must be of type '{0}'.", typeof(SessionSlideShowSettings).FullName), "value");
            }
        }

        #endregion

        #region IOptions Interface Implementation

        protected override void OnBeforeShow()
        {
            // Update UI when needed
            if (!this.valuesLoaded)
            {
                // Loading happens only on the first show, so edits made before the page is hidden
                // and shown again are kept.
                SetValuesToUI();
                this.valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        protected override void OnApplyChanges()
        {
            GetValuesFromUI();

            // Slide show options are stored in session. 
            // Mark the current session as modified so it will save these changes.
            ISession ses = BPManager.Instance.CurrentSession;
            // With no open session, the values are still written to Settings but nothing is marked
            // for saving.
            if (ses != null)
                ses.MarkModified(ses);
            base.OnApplyChanges();
        }

        protected override void OnCancelChanges()
        {
            // Cancel reloads the controls from the unchanged settings object, discarding unapplied
            // edits.
            SetValuesToUI();
            base.OnCancelChanges();
        }
        #endregion

        // When the Options dialog first displays this control sets the UI to reflect the current values of the options.
        protected void SetValuesToUI()
        {
            SessionSlideShowSettings settings = Settings;
            if (settings != null)
            {
                uxFullScreen.Checked = settings.SlideShowFullScreen;
                uxSlideDuration.SelectedItem = settings.SlideShowFrequency;

                uxScaleHeight.Checked = settings.SlideShowScaleFitToHeight;
                // The two scale buttons are set as opposites, so exactly one of them is checked.
                uxScaleWidth.Checked = !settings.SlideShowScaleFitToHeight;

                uxNextDocument.Checked = settings.SlideShowEnd == QFSettings.SlideShowEndOption.NextDocument;
                uxLoop.Checked = settings.SlideShowEnd == QFSettings.SlideShowEndOption.Loop;
                uxStop.Checked = settings.SlideShowEnd == QFSettings.SlideShowEndOption.Stop;

                // Only the lower bound is clamped here. For example, a stored count of 0 is shown
                // as the control minimum of 2.
                uxLoopCount.Value = settings.SlideShowLoopCount < uxLoopCount.Minimum ? uxLoopCount.Minimum : settings.SlideShowLoopCount;
                // Index 1 of the loop-progression list stands for SlideShowLoopStop true and index
                // 0 for false; GetValuesFromUI uses the same mapping.
                uxLoopProgression.SelectedIndex = settings.SlideShowLoopStop ? 1 : 0;

            }
        }

        // When the "Apply" or "OK" buttons are pressed from the options dialog this method will be called and will collect all values from UI. 
        protected void GetValuesFromUI()
        {
            SessionSlideShowSettings settings = Settings;

            if (settings != null)
            {
                settings.SlideShowFullScreen = uxFullScreen.Checked;
                // When nothing is selected, which happens whenever the stored frequency did not
                // match one of the list values, the stored frequency is kept.
                if (uxSlideDuration.SelectedItem != null)
                    settings.SlideShowFrequency = (decimal)uxSlideDuration.SelectedItem;

                settings.SlideShowScaleFitToHeight = uxScaleHeight.Checked;

                // If neither Next Document nor Loop is checked, the end action is saved as Stop.
                if (uxNextDocument.Checked)
                {
                    settings.SlideShowEnd = QFSettings.SlideShowEndOption.NextDocument;
                }
                else if (uxLoop.Checked)
                {
                    settings.SlideShowEnd = QFSettings.SlideShowEndOption.Loop;
                }
                else
                {
                    settings.SlideShowEnd = QFSettings.SlideShowEndOption.Stop;
                }

                settings.SlideShowLoopCount = (int)uxLoopCount.Value;
                // Any index other than 1, including -1 for no selection, is saved as false.
                settings.SlideShowLoopStop = uxLoopProgression.SelectedIndex == 1;

            }
        }

        private void uxFullScreen_CheckedChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
                SetDirty();
        }

        private void uxSlideDuration_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
                SetDirty();
        }

        /// <summary>
        /// Checking one radio button raises CheckedChanged on the button it unchecks as well.
        /// Acting only on the newly checked button calls SetDirty once per switch.
        /// </summary>
        private void uxScaleHeight_CheckedChanged(object sender, EventArgs e)
        {
            if (uxScaleHeight.Checked && this.valuesLoaded)
                SetDirty();
        }

        private void uxScaleWidth_CheckedChanged(object sender, EventArgs e)
        {
            if (uxScaleWidth.Checked && this.valuesLoaded)
                SetDirty();
        }

        private void uxNextDocument_CheckedChanged(object sender, EventArgs e)
        {
            if (uxNextDocument.Checked && this.valuesLoaded)
                SetDirty();
        }

        private void uxLoop_CheckedChanged(object sender, EventArgs e)
        {
            // Runs even before valuesLoaded is set, so the loop count and progression controls are
            // enabled only while Loop is selected, including during the first load.
            uxLoopCount.Enabled = uxLoop.Checked;
            uxLoopProgression.Enabled = uxLoop.Checked;
            if (uxLoop.Checked && this.valuesLoaded)
                SetDirty();
        }

        private void uxLoopCount_ValueChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
                SetDirty();
        }

        private void uxLoopProgression_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
                SetDirty();
        }

        private void uxStop_CheckedChanged(object sender, EventArgs e)
        {
            if (uxStop.Checked && this.valuesLoaded)
                SetDirty();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Sets the loop count range to 2 through 10, starting at 2, and starts with Next Document
        /// and Fit to Height checked. The two loop-progression entries come from resources, in the
        /// order that the index mapping in SetValuesToUI and GetValuesFromUI relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlideShowOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uxStop = new System.Windows.Forms.RadioButton();
            this.uxLoopProgression = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxLoopCount = new Obnevio.UI.LfNumericUpDown();
            this.uxLoop = new System.Windows.Forms.RadioButton();
            this.uxNextDocument = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.uxScaleWidth = new System.Windows.Forms.RadioButton();
            this.uxScaleHeight = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxSlideDuration = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxFullScreen = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLoopCount)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.uxScaleWidth);
            this.groupBox1.Controls.Add(this.uxScaleHeight);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.uxSlideDuration);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.uxFullScreen);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxStop);
            this.panel1.Controls.Add(this.uxLoopProgression);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.uxLoopCount);
            this.panel1.Controls.Add(this.uxLoop);
            this.panel1.Controls.Add(this.uxNextDocument);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Name = "panel1";
            // 
            // uxStop
            // 
            resources.ApplyResources(this.uxStop, "uxStop");
            this.uxStop.Name = "uxStop";
            this.uxStop.UseVisualStyleBackColor = true;
            this.uxStop.CheckedChanged += new System.EventHandler(this.uxStop_CheckedChanged);
            // 
            // uxLoopProgression
            // 
            this.uxLoopProgression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.uxLoopProgression, "uxLoopProgression");
            this.uxLoopProgression.FormattingEnabled = true;
            this.uxLoopProgression.Items.AddRange(new object[] {
            resources.GetString("uxLoopProgression.Items"),
            resources.GetString("uxLoopProgression.Items1")});
            this.uxLoopProgression.Name = "uxLoopProgression";
            this.uxLoopProgression.SelectedIndexChanged += new System.EventHandler(this.uxLoopProgression_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxLoopCount
            // 
            resources.ApplyResources(this.uxLoopCount, "uxLoopCount");
            this.uxLoopCount.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.uxLoopCount.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.uxLoopCount.Name = "uxLoopCount";
            this.uxLoopCount.UseCustomContextMenu = true;
            this.uxLoopCount.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.uxLoopCount.ValueChanged += new System.EventHandler(this.uxLoopCount_ValueChanged);
            // 
            // uxLoop
            // 
            resources.ApplyResources(this.uxLoop, "uxLoop");
            this.uxLoop.Name = "uxLoop";
            this.uxLoop.UseVisualStyleBackColor = true;
            this.uxLoop.CheckedChanged += new System.EventHandler(this.uxLoop_CheckedChanged);
            // 
            // uxNextDocument
            // 
            resources.ApplyResources(this.uxNextDocument, "uxNextDocument");
            this.uxNextDocument.Checked = true;
            this.uxNextDocument.Name = "uxNextDocument";
            this.uxNextDocument.TabStop = true;
            this.uxNextDocument.UseVisualStyleBackColor = true;
            this.uxNextDocument.CheckedChanged += new System.EventHandler(this.uxNextDocument_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxScaleWidth
            // 
            resources.ApplyResources(this.uxScaleWidth, "uxScaleWidth");
            this.uxScaleWidth.Name = "uxScaleWidth";
            this.uxScaleWidth.UseVisualStyleBackColor = true;
            this.uxScaleWidth.CheckedChanged += new System.EventHandler(this.uxScaleWidth_CheckedChanged);
            // 
            // uxScaleHeight
            // 
            resources.ApplyResources(this.uxScaleHeight, "uxScaleHeight");
            this.uxScaleHeight.Checked = true;
            this.uxScaleHeight.Name = "uxScaleHeight";
            this.uxScaleHeight.TabStop = true;
            this.uxScaleHeight.UseVisualStyleBackColor = true;
            this.uxScaleHeight.CheckedChanged += new System.EventHandler(this.uxScaleHeight_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxSlideDuration
            // 
            this.uxSlideDuration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxSlideDuration.FormattingEnabled = true;
            resources.ApplyResources(this.uxSlideDuration, "uxSlideDuration");
            this.uxSlideDuration.Name = "uxSlideDuration";
            this.uxSlideDuration.SelectedIndexChanged += new System.EventHandler(this.uxSlideDuration_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxFullScreen
            // 
            resources.ApplyResources(this.uxFullScreen, "uxFullScreen");
            this.uxFullScreen.Name = "uxFullScreen";
            this.uxFullScreen.UseVisualStyleBackColor = true;
            this.uxFullScreen.CheckedChanged += new System.EventHandler(this.uxFullScreen_CheckedChanged);
            // 
            // SlideShowOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "SlideShowOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxLoopCount)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
