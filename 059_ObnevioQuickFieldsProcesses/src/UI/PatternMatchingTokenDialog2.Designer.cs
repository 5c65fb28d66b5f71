namespace Obnevio.QuickFields.Processes.UI
{
    public partial class PatternMatchingTokenDialog2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Obnevio.UI.DragDropTextBox uxTokenName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private Obnevio.UI.ControlWithTokens uxInputValueContainer;
        private Obnevio.UI.TokenTextBox uxInputValue;
        private Obnevio.UI.RtlGroupBox uxNoMatchesGroup;
        private System.Windows.Forms.CheckBox uxUseInputValueAsValue;
        private System.Windows.Forms.CheckBox uxMarkInvalid;
        private System.Windows.Forms.Label uxNoMatchesLabel;
        private Obnevio.UI.RtlGroupBox uxInputTypeGroup;
        private System.Windows.Forms.RadioButton uxSearchToken;
        private System.Windows.Forms.RadioButton uxSearchText;
        private LineRangeControl uxLines;
        private PatternWithTestControl uxPatternOptions;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            Obnevio.Project.DordaRio.UnregisterControl(this);

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternMatchingTokenDialog2));
            Obnevio.TokenResolver tokenResolver1 = new Obnevio.TokenResolver();
            this.label1 = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxNoMatchesGroup = new Obnevio.UI.RtlGroupBox();
            this.uxNoMatchesLabel = new System.Windows.Forms.Label();
            this.uxUseInputValueAsValue = new System.Windows.Forms.CheckBox();
            this.uxMarkInvalid = new System.Windows.Forms.CheckBox();
            this.uxInputTypeGroup = new Obnevio.UI.RtlGroupBox();
            this.uxLines = new LineRangeControl();
            this.uxSearchText = new System.Windows.Forms.RadioButton();
            this.uxSearchToken = new System.Windows.Forms.RadioButton();
            this.uxInputValueContainer = new Obnevio.UI.ControlWithTokens();
            this.uxInputValue = new Obnevio.UI.TokenTextBox();
            this.uxTokenName = new Obnevio.UI.DragDropTextBox();
            this.uxPatternOptions = new PatternWithTestControl();
            this.uxNoMatchesGroup.SuspendLayout();
            this.uxInputTypeGroup.SuspendLayout();
            this.uxInputValueContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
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
            // uxNoMatchesGroup
            // 
            resources.ApplyResources(this.uxNoMatchesGroup, "uxNoMatchesGroup");
            this.uxNoMatchesGroup.Controls.Add(this.uxNoMatchesLabel);
            this.uxNoMatchesGroup.Controls.Add(this.uxUseInputValueAsValue);
            this.uxNoMatchesGroup.Controls.Add(this.uxMarkInvalid);
            this.uxNoMatchesGroup.Name = "uxNoMatchesGroup";
            this.uxNoMatchesGroup.RightToLeftLayout = false;
            this.uxNoMatchesGroup.TabStop = false;
            // 
            // uxNoMatchesLabel
            // 
            resources.ApplyResources(this.uxNoMatchesLabel, "uxNoMatchesLabel");
            this.uxNoMatchesLabel.AutoEllipsis = true;
            this.uxNoMatchesLabel.Name = "uxNoMatchesLabel";
            // 
            // uxUseInputValueAsValue
            // 
            resources.ApplyResources(this.uxUseInputValueAsValue, "uxUseInputValueAsValue");
            this.uxUseInputValueAsValue.AutoEllipsis = true;
            this.uxUseInputValueAsValue.Name = "uxUseInputValueAsValue";
            this.uxUseInputValueAsValue.UseVisualStyleBackColor = true;
            // 
            // uxMarkInvalid
            // 
            resources.ApplyResources(this.uxMarkInvalid, "uxMarkInvalid");
            this.uxMarkInvalid.AutoEllipsis = true;
            this.uxMarkInvalid.Checked = true;
            this.uxMarkInvalid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxMarkInvalid.Name = "uxMarkInvalid";
            this.uxMarkInvalid.UseVisualStyleBackColor = true;
            // 
            // uxInputTypeGroup
            // 
            resources.ApplyResources(this.uxInputTypeGroup, "uxInputTypeGroup");
            this.uxInputTypeGroup.Controls.Add(this.uxLines);
            this.uxInputTypeGroup.Controls.Add(this.uxSearchText);
            this.uxInputTypeGroup.Controls.Add(this.uxSearchToken);
            this.uxInputTypeGroup.Controls.Add(this.uxInputValueContainer);
            this.uxInputTypeGroup.Name = "uxInputTypeGroup";
            this.uxInputTypeGroup.RightToLeftLayout = false;
            this.uxInputTypeGroup.TabStop = false;
            // 
            // uxLines
            // 
            resources.ApplyResources(this.uxLines, "uxLines");
            this.uxLines.Context = null;
            this.uxLines.IsValid = true;
            this.uxLines.MinimumSize = new System.Drawing.Size(133, 54);
            this.uxLines.Name = "uxLines";
            this.uxLines.PageRange = " ";
            this.uxLines.Provider = null;
            this.uxLines.ReadOnly = false;
            this.uxLines.RightToLeftLayout = false;
            this.uxLines.Theme = null;
            this.uxLines.TypeConverter = null;
            this.uxLines.UITypeEditor = null;
            this.uxLines.ValidationMessage = null;
            this.uxLines.Value = " ";
            // 
            // uxSearchText
            // 
            resources.ApplyResources(this.uxSearchText, "uxSearchText");
            this.uxSearchText.Name = "uxSearchText";
            this.uxSearchText.TabStop = true;
            this.uxSearchText.UseVisualStyleBackColor = true;
            this.uxSearchText.CheckedChanged += new System.EventHandler(this.uxSearchText_CheckedChanged);
            // 
            // uxSearchToken
            // 
            resources.ApplyResources(this.uxSearchToken, "uxSearchToken");
            this.uxSearchToken.Name = "uxSearchToken";
            this.uxSearchToken.TabStop = true;
            this.uxSearchToken.UseVisualStyleBackColor = true;
            this.uxSearchToken.CheckedChanged += new System.EventHandler(this.uxSearchToken_CheckedChanged);
            // 
            // uxInputValueContainer
            // 
            resources.ApplyResources(this.uxInputValueContainer, "uxInputValueContainer");
            this.uxInputValueContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxInputValueContainer.Controls.Add(this.uxInputValue);
            this.uxInputValueContainer.InputControl = this.uxInputValue;
            this.uxInputValueContainer.IsValidationWarning = false;
            this.uxInputValueContainer.Name = "uxInputValueContainer";
            this.uxInputValueContainer.RightToLeftLayout = false;
            this.uxInputValueContainer.ShowTokenDialogItem = true;
            this.uxInputValueContainer.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.HandleGetTokens);
            // 
            // uxInputValue
            // 
            this.uxInputValue.AllowDrop = true;
            resources.ApplyResources(this.uxInputValue, "uxInputValue");
            this.uxInputValue.CaptionText = null;
            this.uxInputValue.Name = "uxInputValue";
            this.uxInputValue.SupportsTokenEditor = true;
            tokenResolver1.ConvertStringNewLinesToSpaces = true;
            this.uxInputValue.TokenResolver = tokenResolver1;
            this.uxInputValue.UseInternalContextMenu = true;
            this.uxInputValue.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            // 
            // uxTokenName
            // 
            this.uxTokenName.AllowDrop = true;
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.CaptionText = null;
            this.uxTokenName.Name = "uxTokenName";
            this.uxTokenName.UseInternalContextMenu = true;
            // 
            // uxPatternOptions
            // 
            resources.ApplyResources(this.uxPatternOptions, "uxPatternOptions");
            this.uxPatternOptions.MatchCase = false;
            this.uxPatternOptions.MatchType = Obnevio.QuickFields.ComponentModel.PatternMatchingTokenType.OneMatch;
            this.uxPatternOptions.Name = "uxPatternOptions";
            this.uxPatternOptions.ReadOnly = false;
            this.uxPatternOptions.RegularExpression = "";
            this.uxPatternOptions.RightToLeftLayout = false;
            // 
            // PatternMatchingTokenDialog2
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxPatternOptions);
            this.Controls.Add(this.uxInputTypeGroup);
            this.Controls.Add(this.uxNoMatchesGroup);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxTokenName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PatternMatchingTokenDialog2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PatternMatchingTokenDialog2_FormClosing);
            this.uxNoMatchesGroup.ResumeLayout(false);
            this.uxInputTypeGroup.ResumeLayout(false);
            this.uxInputTypeGroup.PerformLayout();
            this.uxInputValueContainer.ResumeLayout(false);
            this.uxInputValueContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
