/*
 * Edits a session's general settings on an options page that another control can also host:
 * scripting language, scripting on or off, the prompt flag and a tokenized output log path. The
 * Settings property picks the target, which is either an object pushed in through
 * IHostedOptionsPage.Value or the current QFSettings session options when none was given.
 * SetValuesToUI copies settings into the controls on first show, on Cancel and when a hosted value
 * is set. GetValuesFromUI writes them back on OK or when a host reads Value, and may also create
 * or destroy the script execution context. Validation rejects output paths longer than 246
 * characters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.Options
{
    /// <summary>
    /// Options for the general Quick Fields session settings.
    /// </summary>
    [SROptionGroup("OptionGroup_Session", "QFSessionIcon")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Internal)]
    [OptionRank(10)]
    [SRDisplayName("SessionOptions")]
    [SRDescription("SessionOptionsDesc")]
    [SRBitmap("SessionNodeGeneralOptions")]
    [HelpTopic(Keyword = "Options - Current Session - General")]
    public partial class SessionOptions : OptionsPageBase, IHostedOptionsPage
    {
        /// <summary>
        /// Set after the first SetValuesToUI in OnBeforeShow so later shows do not overwrite edits
        /// that have not been applied.
        /// </summary>
        bool valuesLoaded = false; // flag indicating whether UI values have been set

        /// <summary>
        /// Non-null only after a host sets IHostedOptionsPage.Value with a SessionGeneralSettings;
        /// while null, Settings falls back to QFSettings.Current.SessionOptions.
        /// </summary>
        SessionGeneralSettings hostedSettings;

        /// <summary>
        /// EnableScripting as last loaded into the UI; GetValuesFromUI compares against it to
        /// decide whether the script execution context must be created or destroyed.
        /// </summary>
        bool initialScriptingEnabledValue = true;

        /// <summary>
        /// Used by OnValidating, which accepts at most MAX_PATH - 14 = 246 characters of output
        /// path text.
        /// </summary>
        const int MAX_PATH = 260;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SessionOptions"/> class.
        /// </summary>
        public SessionOptions()
        {
            InitializeComponent();

            using (Icon icon = new Icon(Resources.SessionNodeGeneralOptions, new Size(16, 16)))
            {
                this.Image = icon.ToBitmap();
            }

            // The token events are attached here, after InitializeComponent has created both
            // controls; the container supplies the token menu and the text box takes its tokens
            // from the container.
            this.uxOutputPathContainer.GetAvailableTokens += new System.EventHandler<RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.OutputPathContainer_GetTokens);
            this.uxOutputPath.ResolveTokens += new System.EventHandler<TokenTextBox.ResolveTokensEventArgs>(OutputPath_ResolveTokens);
        }
        
        #region IHostedOptionsPage Members

        OptionsPageBase IHostedOptionsPage.OptionControl
        {
            get { return this; }
        }

        object IHostedOptionsPage.Value
        {
            get
            {
                // Flushes the current control state into the target settings first, so a host
                // reading Value gets the user's edits rather than stale values.
                GetValuesFromUI();
                return this.Settings;
            }
            set
            {
                // A value of any other type becomes null through the as-cast, which makes Settings
                // fall back to the global session options before the UI is refilled.
                this.hostedSettings = value as SessionGeneralSettings;
                SetValuesToUI();
            }
        }

        object IHostedOptionsPage.CreateDefaultOptionsObject()
        {
            return new SessionGeneralSettings();
        }

        object IHostedOptionsPage.CloneOptionsObject(object value)
        {
            // Cloning is delegated to SessionGeneralSettings.Clone; any other type, null included,
            // is rejected with an ArgumentException naming the parameter.
            if (value is SessionGeneralSettings)
            {
                return ((SessionGeneralSettings)value).Clone();
            }
            throw new ArgumentException(string.Format("value must be of type '{0}'.", typeof(SessionGeneralSettings).FullName), "value");
        }

        #endregion

        /// <summary>
        /// Returns the active <see cref="SessionGeneralSettings"/> object.
        /// Can be the current QFSettings.Current.SessionOptions or an object
        /// supplied by a hosting control.
        /// </summary>
        protected virtual SessionGeneralSettings Settings
        {
            get 
            {
                return (this.hostedSettings == null) ? QFSettings.Current.SessionOptions : this.hostedSettings;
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
                // SetValuesToUI assigns Checked and Text, which fire handlers that call SetDirty,
                // so the flag is cleared afterwards to show the page as unchanged on first
                // display.
                this.IsDirty = false;
                this.valuesLoaded = true;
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
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        private void SetValuesToUI()
        {
            SessionGeneralSettings sgs = this.Settings;
            if (sgs != null)
            {
                // Both radio buttons are assigned from the same value, so a language that is
                // neither CSharp nor VB, null included, leaves both unchecked.
                this.uxCSharp.Checked = (sgs.ScriptingLanguage == ScriptLanguage.CSharp);
                this.uxVB.Checked = (sgs.ScriptingLanguage == ScriptLanguage.VB);
                this.uxOutputPath.Text = sgs.OutputLogPath;
                this.uxEnableScripting.Checked = sgs.EnableScripting;
                this.uxPromptToDisableScripting.Checked = sgs.PromptToDisableScripting;
                this.initialScriptingEnabledValue = sgs.EnableScripting;
            }

            // Disable hosting session options page
            if (QFManager.CurrentSession != null)
            {
                // In Normal mode Enabled is left as it is; in any other display mode the page is
                // enabled only for Administrator, so every mode besides Normal and Administrator
                // shows the values with all controls disabled.
                if (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Normal)
                {
                    this.Enabled = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
                }
            }
        }

        private void GetValuesFromUI()
        {
            SessionGeneralSettings sgs = this.Settings;
            if (sgs != null)
            {
                // With neither radio button checked the language is stored as null rather than
                // kept at its previous value.
                if (this.uxCSharp.Checked)
                {
                    sgs.ScriptingLanguage = ScriptLanguage.CSharp;
                }
                else if (this.uxVB.Checked)
                {
                    sgs.ScriptingLanguage = ScriptLanguage.VB;
                }
                else
                {
                    sgs.ScriptingLanguage = null;
                }

                sgs.OutputLogPath = this.uxOutputPath.Text;
                sgs.EnableScripting = this.uxEnableScripting.Checked;
                sgs.PromptToDisableScripting = this.uxPromptToDisableScripting.Checked;

                if (QFManager.CurrentSession != null)
                {
                    // The execution context is touched only when EnableScripting differs from the
                    // loaded value and the script manager exists with scripts: turning scripting
                    // on creates it, turning it off destroys it.
                    if (initialScriptingEnabledValue != sgs.EnableScripting)
                    {
                        if (QFManager.Instance.ScriptManagerExists && QFManager.Instance.HasScripts)
                        {
                            if (sgs.EnableScripting)
                            {
                                QFManager.Instance.ScriptManager.CreateExecutionContext();
                            }
                            else
                            {
                                QFManager.Instance.ScriptManager.DestroyExecutionContext();
                            }
                        }
                    }

                    // The session is marked modified on every apply while a session is open,
                    // whether or not any value changed.
                    BPManager.Instance.CurrentSession.MarkModified(QFManager.CurrentSession);
                }
            }
        }
        #endregion

        private void VB_CheckedChanged(object sender, EventArgs e)
        {
            this.SetDirty();
        }

        private void CSharp_CheckedChanged(object sender, EventArgs e)
        {
            this.SetDirty();
        }

        private void AutosaveBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sd = new SaveFileDialog())
            {
                sd.Filter = Resources.TextFileFilter;
                sd.FilterIndex = 0;

                if (!string.IsNullOrEmpty(this.uxOutputPath.Text))
                {
                    try
                    {
                        // Path.GetFileName and GetDirectoryName throw ArgumentException for text
                        // they cannot parse; the catch clears only InitialDirectory, so the dialog
                        // still opens.
                        sd.FileName = System.IO.Path.GetFileName(this.uxOutputPath.Text);
                        sd.InitialDirectory = System.IO.Path.GetDirectoryName(this.uxOutputPath.Text);
                    }
                    catch (ArgumentException)
                    {
                        sd.InitialDirectory = string.Empty;
                    }
                }
                // Lets the user type a folder that does not yet exist; after OK the missing
                // directory is created from the chosen file name.
                sd.CheckPathExists = false;
                  
                sd.Title = Resources.OutputPaneOptions_AutosavePathTitle;
                if (sd.ShowDialog(this) == DialogResult.OK)
                {
                    this.uxOutputPath.Text = sd.FileName;
                    string path = System.IO.Path.GetDirectoryName(this.uxOutputPath.Text);
                    // If path doesn't exist than create it
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                }
            }
        }

        private void OutputPathContainer_GetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            System.Collections.Generic.List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokens = new System.Collections.Generic.List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
          
            Obnevio.UI.ControlWithTokens.TokenListMenuItem m;

            // Each token uses the same resource string for both its first and second arguments;
            // the three tokens are offered in this order.
            m = new Obnevio.UI.ControlWithTokens.TokenListMenuItem(Resources.Token_SessionName, Resources.Token_SessionName, false);
            tokens.Add(m);

            m = new Obnevio.UI.ControlWithTokens.TokenListMenuItem(Resources.Token_SessionFile, Resources.Token_SessionFile, false);
            tokens.Add(m);

            m = new Obnevio.UI.ControlWithTokens.TokenListMenuItem(Resources.Token_Date, Resources.Token_Date, false);
            tokens.Add(m);

            e.Value = tokens.ToArray();
        }

        private void OutputPath_TextChanged(object sender, System.EventArgs e)
        {
            SetDirty();
        }

        private void OutputPath_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // get the tokens directly from the control rather than using the event
            e.Tokens = this.uxOutputPathContainer.Tokens;
        }

        /// <summary>
        /// Handles the Validating event after the base default handler has been called.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            // Example: 246 characters pass, while 247 bring up the error box, reset the text to
            // the saved Settings.OutputLogPath and set Cancel so focus stays on the page.
            if (this.uxOutputPath.Text.Length > MAX_PATH - 14)
            {
                BPManager.ShowErrorBox(Resources.InvalidPathError);
                this.uxOutputPath.Text = this.Settings.OutputLogPath;
                // disallow control to lose focus
                e.Cancel = true;
            }
        }

        private void uxEnableScripting_CheckedChanged(object sender, EventArgs e)
        {
            // Like the other check and text handlers, this only marks the page dirty; scripting
            // context changes wait until GetValuesFromUI.
            this.SetDirty();
        }

        private void uxPromptToDisableScripting_CheckedChanged(object sender, EventArgs e)
        {
            this.SetDirty();
        }
    }
}
