/*
 * Shows a dialog for editing one token. It splits the token into a name plus optional regular
 * expression, index and format parts, each gated by a check box. Setting TokenValue parses a token
 * into the fields. Each field edit rebuilds the token text through TokenParser and stores it as
 * the current value. A collapsible test panel resolves that token against sample lines typed by
 * the user and lists the result. The form's height changes as the panel opens or closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Provides a dialog box for editing a token.
    /// </summary>
    internal class TokenEditorDialog : Form
    {
        #region Control Declarations

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox uxDialogIcon;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label uxTokenName;
        private System.Windows.Forms.CheckBox uxIncludeRegularExpression;
        private System.Windows.Forms.CheckBox uxIncludeIndex;
        private System.Windows.Forms.CheckBox uxIncludeFormatting;
        private SelneDorBox uxFormatting;
        private CollapsibleGroupBox uxTestBox;
        private SelneDorBox uxTestValue;
        private System.Windows.Forms.Label label5;
        private SelneDorBox uxIndex;
        private System.Windows.Forms.Label label3;
        private SelneDorBox uxResultValue;
        private SelneDorBox uxFormatedTokenValue;
        private System.Windows.Forms.Label label4;
        private ControlWithRegularExpressions uxRegularExpressionHost;
        private SelneDorBox uxRegularExpression;
        private System.Windows.Forms.LinkLabel uxActionLink;
        private HelpLink uxFormattingHelp;

        #endregion

        /// <summary>
        /// Resolver used by the test panel; a default one is created when none is supplied.
        /// </summary>
        private TokenResolver tokenResolver;

        private bool readOnly = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenEditorDialog"/> class.
        /// </summary>
        public TokenEditorDialog() : this(null) { }

        /// <summary>
        /// The last built or loaded token text, returned by TokenValue.
        /// </summary>
        private string tokenValue = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenEditorDialog"/> class with the specified TokenResolver.
        /// </summary>
        /// <param name="resolver">The TokenResolver</param>
        public TokenEditorDialog(TokenResolver resolver)
        {
            InitializeComponent();
            this.tokenResolver = resolver;
            if (this.tokenResolver == null)
            {
                this.tokenResolver = new TokenResolver();
            }
            // The 32 by 32 bitmap made from the icon is owned by this form and disposed in
            // Dispose.
            using (Icon i = new Icon(Obnevio.FieldsViewer.Properties.Resources.TokenIcon, 32, 32))
            {
                this.uxDialogIcon.Image = i.ToBitmap();
            }
            // The regular-expression check box starts disabled, and so its host control is also
            // disabled.
            this.uxIncludeRegularExpression.Enabled = false;
            this.uxRegularExpressionHost.Enabled = this.uxIncludeRegularExpression.Checked && this.uxIncludeRegularExpression.Enabled;
            this.uxRegularExpression.TextChanged += new EventHandler(HandleRegularExpression_TextChanged);
        }

        /// <summary>
        /// Occurs when the Action Link has been clicked.
        /// </summary>
        [Category("Action")]
        public event EventHandler ActionLinkClicked;

        /// <summary>
        /// Gets or sets the value of the token.
        /// </summary>
        [Category("Appearance")]
        public string TokenValue
        {
            get { return tokenValue; }
            set
            {
                // Only a changed value is loaded; loading fills the fields from the parsed token
                // and runs no test.
                if (tokenValue != value)
                {
                    UpdateToken(false, value, true);
                }
            }
        }

        /// <summary>
        /// Gets the name of the token.
        /// </summary>
        public string TokenName
        {
            get { return this.uxTokenName.Text; }
        }

        /// <summary>
        /// Gets or sets whether the configurable action link is displayed.
        /// </summary>
        [Category("Appearance")]
        public bool ActionLinkVisible
        {
            get { return this.uxActionLink.Visible; }
            set { this.uxActionLink.Visible = value; }
        }

        /// <summary>
        /// Gets or sets the display text of the configurable action link.
        /// </summary>
        [Category("Appearance")]
        public string ActionLinkText
        {
            get { return this.uxActionLink.Text; }
            set { this.uxActionLink.Text = value; }
        }

        /// <summary>
        /// Gets or sets the test values for token substitution.
        /// </summary>
        public string[] TokenTestValue
        {
            get { return this.uxTestValue.Lines; }
            set { this.uxTestValue.Lines = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the token may be edited.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                // The regular-expression check box stays disabled in both modes; the other inputs
                // and the action link follow the flag.
                if (this.readOnly != value)
                {
                    this.readOnly = value;

                    this.uxIncludeRegularExpression.Enabled = false;
                    this.uxRegularExpressionHost.ReadOnly = this.readOnly;
                    this.uxIncludeIndex.Enabled = !this.readOnly;
                    this.uxIndex.ReadOnly = this.readOnly;
                    this.uxIncludeFormatting.Enabled = !this.readOnly;
                    this.uxFormatting.ReadOnly = this.readOnly;
                    this.uxActionLink.Enabled = !this.readOnly;
                }
            }
        }

        /// <summary>
        /// Raises the ActionLinkClicked event.
        /// </summary>
        protected virtual void OnActionLinkClicked()
        {
            if (ActionLinkClicked != null)
                ActionLinkClicked(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter in the sample-value box is reported as handled, so it doesn't press the form's
            // accept (OK) button while the user types test lines.
            if (keyData == Keys.Return && uxTestValue.Focused)
            {
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void UpdateToken(bool runTest)
        {
            string tokenName = this.uxTokenName.Text;
            // Each part is passed only when its box is checked; the last argument is true when at
            // least one part is present.
            string regExpText = (this.uxIncludeRegularExpression.Checked) ? this.uxRegularExpression.Text : null;
            string indexText = (this.uxIncludeIndex.Checked) ? this.uxIndex.Text : null;
            string formatText = (this.uxIncludeFormatting.Checked) ? this.uxFormatting.Text : null;
            string token = TokenParser.CreateToken(tokenName, regExpText, indexText, formatText, true, (System.Globalization.CultureInfo)null, (regExpText != null || indexText != null || formatText != null));
            UpdateToken(runTest, token, false);
        }

        private void UpdateToken(bool runTest, string token, bool fromLoad)
        {
            if (fromLoad)
            {
                // Only the first token found in the string is used to fill the fields.
                TokenParserMatch parsedToken = TokenParserMatch.FromCore(TokenParser.RetrieveTokens(token)[0]);
                this.uxTokenName.Text = parsedToken.DisplayText;
                this.uxIncludeRegularExpression.Checked = parsedToken.IsRegExp;
                this.uxRegularExpression.Text = parsedToken.RegExpText;
                this.uxIncludeIndex.Checked = parsedToken.IsIndexed;
                this.uxIndex.Text = parsedToken.IndexText;
                this.uxIncludeFormatting.Checked = parsedToken.IsFormatted;
                this.uxFormatting.Text = parsedToken.FormatText;
            }

            // Setting the fields above fires their change handlers, which rebuild the token; these
            // assignments come after them, so the stored value is the token exactly as given.
            this.uxFormatedTokenValue.Text = token;
            tokenValue = token;

            if (runTest)
            {
                RunTest();
            }
        }

        void RunTest()
        {
            try
            {
                // add the token in with the string array -- this handles multi-value regions
                this.tokenResolver.AddToken(this.uxTokenName.Text, this.uxTestValue.Lines);
                // The token name is bound to all the sample lines, so a multi-valued token
                // resolves to one output line per value.
                this.uxResultValue.Lines = this.tokenResolver.ResolveTokensToArray(this.uxFormatedTokenValue.Text);
            }
            catch (Exception ex)
            {
                // Any resolving error is shown in the result box in place of output.
                this.uxResultValue.Text = ex.Message;
                return;
            }
        }

        #region Event Handlers
        private void HandleIncludeFormatting_CheckedChanged(object sender, System.EventArgs e)
        {
            this.uxFormatting.Enabled = this.uxIncludeFormatting.Checked;
            this.uxFormattingHelp.Enabled = this.uxIncludeFormatting.Checked;
            this.UpdateToken(true);
        }
        private void HandleIncludeIndex_CheckedChanged(object sender, System.EventArgs e)
        {
            this.uxIndex.Enabled = this.uxIncludeIndex.Checked;
            this.UpdateToken(true);
        }
        private void HandleIncludeRegularExpression_CheckedChanged(object sender, System.EventArgs e)
        {
            this.uxRegularExpressionHost.Enabled = this.uxIncludeRegularExpression.Checked && this.uxIncludeRegularExpression.Enabled;
            this.UpdateToken(true);
        }
        private void HandleRegularExpression_TextChanged(object sender, System.EventArgs e)
        {
            this.UpdateToken(true);
        }
        private void HandleFormatting_TextChanged(object sender, System.EventArgs e)
        {
            this.UpdateToken(true);
        }
        private void HandleIndex_TextChanged(object sender, System.EventArgs e)
        {
            this.UpdateToken(true);
        }

        private void HandleCollapsedChanged(object sender, EventArgs e)
        {
            if (this.uxTestBox.Collapsed)
            {
                // The form shrinks or grows by the gap between the panel's expanded and collapsed
                // heights; with an expanded height of 162 and a collapsed height of 20 that is 142
                // pixels.
                this.Height = this.Height - (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
            }
            else
            {
                this.Height = this.Height + (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
            }
        }
        private void HandleLeaveInputControl(object sender, System.EventArgs e)
        {
            // Rebuilds the token and reruns the test when focus leaves the regular-expression box.
            this.UpdateToken(true);
        }
        private void HandleTestValue_TextChanged(object sender, System.EventArgs e)
        {
            // Sample text changes leave the token unchanged, so only the test is run again.
            this.RunTest();
        }
        private void HandleActionLink_Click(object sender, System.EventArgs e)
        {
            this.OnActionLinkClicked();
        }
        #endregion

        private void uxHelp_Click(object sender, EventArgs e)
        {
        }
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The icon bitmap is disposed here, since the picture box doesn't dispose an image
            // assigned to it.
            if (this.uxDialogIcon.Image != null)
            {
                this.uxDialogIcon.Image.Dispose();
                this.uxDialogIcon.Image = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenEditorDialog));
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.uxTokenName = new System.Windows.Forms.Label();
            this.uxIncludeRegularExpression = new System.Windows.Forms.CheckBox();
            this.uxIncludeIndex = new System.Windows.Forms.CheckBox();
            this.uxIncludeFormatting = new System.Windows.Forms.CheckBox();
            this.uxFormatting = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.uxIndex = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.uxFormatedTokenValue = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxActionLink = new System.Windows.Forms.LinkLabel();
            this.uxTestBox = new Obnevio.FieldsViewer.Controls.CollapsibleGroupBox();
            this.uxResultValue = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.label3 = new System.Windows.Forms.Label();
            this.uxTestValue = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxRegularExpressionHost = new Obnevio.FieldsViewer.Controls.ControlWithRegularExpressions();
            this.uxRegularExpression = new Obnevio.FieldsViewer.Controls.SelneDorBox();
            this.uxFormattingHelp = new Obnevio.FieldsViewer.Controls.HelpLink();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.uxTestBox.SuspendLayout();
            this.uxRegularExpressionHost.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxTokenName
            // 
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.AutoEllipsis = true;
            this.uxTokenName.Name = "uxTokenName";
            // 
            // uxIncludeRegularExpression
            // 
            resources.ApplyResources(this.uxIncludeRegularExpression, "uxIncludeRegularExpression");
            this.uxIncludeRegularExpression.AutoEllipsis = true;
            this.uxIncludeRegularExpression.Name = "uxIncludeRegularExpression";
            this.uxIncludeRegularExpression.UseVisualStyleBackColor = true;
            this.uxIncludeRegularExpression.CheckedChanged += new System.EventHandler(this.HandleIncludeRegularExpression_CheckedChanged);
            // 
            // uxIncludeIndex
            // 
            resources.ApplyResources(this.uxIncludeIndex, "uxIncludeIndex");
            this.uxIncludeIndex.AutoEllipsis = true;
            this.uxIncludeIndex.Name = "uxIncludeIndex";
            this.uxIncludeIndex.UseVisualStyleBackColor = true;
            this.uxIncludeIndex.CheckedChanged += new System.EventHandler(this.HandleIncludeIndex_CheckedChanged);
            // 
            // uxIncludeFormatting
            // 
            resources.ApplyResources(this.uxIncludeFormatting, "uxIncludeFormatting");
            this.uxIncludeFormatting.AutoEllipsis = true;
            this.uxIncludeFormatting.Name = "uxIncludeFormatting";
            this.uxIncludeFormatting.UseVisualStyleBackColor = true;
            this.uxIncludeFormatting.CheckedChanged += new System.EventHandler(this.HandleIncludeFormatting_CheckedChanged);
            // 
            // uxFormatting
            // 
            resources.ApplyResources(this.uxFormatting, "uxFormatting");
            this.uxFormatting.Name = "uxFormatting";
            this.uxFormatting.UseInternalContextMenu = true;
            this.uxFormatting.TextChanged += new System.EventHandler(this.HandleFormatting_TextChanged);
            // 
            // uxIndex
            // 
            resources.ApplyResources(this.uxIndex, "uxIndex");
            this.uxIndex.Name = "uxIndex";
            this.uxIndex.UseInternalContextMenu = true;
            this.uxIndex.TextChanged += new System.EventHandler(this.HandleIndex_TextChanged);
            // 
            // uxFormatedTokenValue
            // 
            resources.ApplyResources(this.uxFormatedTokenValue, "uxFormatedTokenValue");
            this.uxFormatedTokenValue.Name = "uxFormatedTokenValue";
            this.uxFormatedTokenValue.ReadOnly = true;
            this.uxFormatedTokenValue.UseInternalContextMenu = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.AutoEllipsis = true;
            this.label4.Name = "label4";
            // 
            // uxActionLink
            // 
            resources.ApplyResources(this.uxActionLink, "uxActionLink");
            this.uxActionLink.AutoEllipsis = true;
            this.uxActionLink.Name = "uxActionLink";
            this.uxActionLink.TabStop = true;
            this.uxActionLink.Click += new System.EventHandler(this.HandleActionLink_Click);
            // 
            // uxTestBox
            // 
            resources.ApplyResources(this.uxTestBox, "uxTestBox");
            this.uxTestBox.Collapsed = true;
            this.uxTestBox.Controls.Add(this.uxResultValue);
            this.uxTestBox.Controls.Add(this.label3);
            this.uxTestBox.Controls.Add(this.uxTestValue);
            this.uxTestBox.Controls.Add(this.label5);
            this.uxTestBox.ExpandedSize = new System.Drawing.Size(360, 162);
            this.uxTestBox.Name = "uxTestBox";
            this.uxTestBox.RightToLeftLayout = false;
            this.uxTestBox.SingleClickExpandsMode = true;
            this.uxTestBox.CollapsedChanged += new System.EventHandler(this.HandleCollapsedChanged);
            // 
            // uxResultValue
            // 
            resources.ApplyResources(this.uxResultValue, "uxResultValue");
            this.uxResultValue.Name = "uxResultValue";
            this.uxResultValue.ReadOnly = true;
            this.uxResultValue.UseInternalContextMenu = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxTestValue
            // 
            this.uxTestValue.AcceptsReturn = true;
            resources.ApplyResources(this.uxTestValue, "uxTestValue");
            this.uxTestValue.Name = "uxTestValue";
            this.uxTestValue.UseInternalContextMenu = true;
            this.uxTestValue.TextChanged += new System.EventHandler(this.HandleTestValue_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxRegularExpressionHost
            // 
            resources.ApplyResources(this.uxRegularExpressionHost, "uxRegularExpressionHost");
            this.uxRegularExpressionHost.BackColor = System.Drawing.Color.Transparent;
            this.uxRegularExpressionHost.Controls.Add(this.uxRegularExpression);
            this.uxRegularExpressionHost.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uxRegularExpressionHost.InputControl = this.uxRegularExpression;
            this.uxRegularExpressionHost.Name = "uxRegularExpressionHost";
            this.uxRegularExpressionHost.ReadOnly = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllGroups = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllMatches = false;
            this.uxRegularExpressionHost.RegexTestDisplaysMultiValued = false;
            this.uxRegularExpressionHost.RegexTestIsCaseSensitive = true;
            this.uxRegularExpressionHost.RightToLeftLayout = false;
            this.uxRegularExpressionHost.ShowMatchGroupsInTestResult = false;
            this.uxRegularExpressionHost.ShowRegexTest = false;
            this.uxRegularExpressionHost.TextBoxButtonSpacing = 6;
            this.uxRegularExpressionHost.UseDelimiters = false;
            // 
            // uxRegularExpression
            // 
            resources.ApplyResources(this.uxRegularExpression, "uxRegularExpression");
            this.uxRegularExpression.Name = "uxRegularExpression";
            this.uxRegularExpression.UseInternalContextMenu = true;
            this.uxRegularExpression.TextChanged += new System.EventHandler(this.HandleRegularExpression_TextChanged);
            this.uxRegularExpression.Leave += new System.EventHandler(this.HandleLeaveInputControl);
            // 
            // uxFormattingHelp
            // 
            resources.ApplyResources(this.uxFormattingHelp, "uxFormattingHelp");
            this.uxFormattingHelp.Name = "uxFormattingHelp";
            this.uxFormattingHelp.TabStop = true;
            this.uxFormattingHelp.VideoUrl = null;
            this.uxFormattingHelp.WebsiteUrl = null;
            // 
            // TokenEditorDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxFormattingHelp);
            this.Controls.Add(this.uxTestBox);
            this.Controls.Add(this.uxActionLink);
            this.Controls.Add(this.uxRegularExpressionHost);
            this.Controls.Add(this.uxFormatedTokenValue);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxIndex);
            this.Controls.Add(this.uxFormatting);
            this.Controls.Add(this.uxIncludeFormatting);
            this.Controls.Add(this.uxIncludeIndex);
            this.Controls.Add(this.uxIncludeRegularExpression);
            this.Controls.Add(this.uxTokenName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxDialogIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TokenEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.uxTestBox.ResumeLayout(false);
            this.uxTestBox.PerformLayout();
            this.uxRegularExpressionHost.ResumeLayout(false);
            this.uxRegularExpressionHost.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
