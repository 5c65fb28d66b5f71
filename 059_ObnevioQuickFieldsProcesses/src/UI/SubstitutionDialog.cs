/*
 * A modal WinForms dialog for editing a substitution token: its name, an input source that is
 * either a token expression or a line range of text, regular-expression and substitution options,
 * and two flags. Callers set the public properties before showing the dialog and read them back
 * after OK; except for OldName, each property reads and writes a control directly. The
 * radio-button handlers enable one input source and disable the other, and restore the user's last
 * checkbox choices, kept in subInPlaceWasChecked and clearWasChecked, when token mode returns.
 * Closing with OK runs ValidateForm and keeps the dialog open if it fails.
 */
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.UI
{
    [HelpTopic(Keyword = "Substitution")]
    public class SubstitutionDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.ITypeDescriptorContext context;
        private System.IServiceProvider provider;
        /// <summary>
        /// Name the token had before editing; ValidateForm skips name validation when the edited
        /// name equals it, ignoring case.
        /// </summary>
        private string oldName;
        /// <summary>
        /// The user's own choice for sub-in-place, flipped only by real clicks, so it survives the
        /// handlers forcing the checkbox off and is restored when the option becomes available
        /// again.
        /// </summary>
        private bool subInPlaceWasChecked;
        /// <summary>
        /// The user's own choice for clearing, kept separately from the checkbox for the same
        /// reason as subInPlaceWasChecked.
        /// </summary>
        private bool clearWasChecked;
        private bool readOnly;
        /// <summary>
        /// Snapshot of the session's tokens taken once in the constructor, so ShowSubInPlace can
        /// check names without touching the session again.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<Obnevio.BatchProcessor.ComponentModel.Token> systemTokens;
        private System.ComponentModel.IContainer components = null;
        private Obnevio.UI.DragDropTextBox uxTokenName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private Obnevio.UI.ControlWithTokens uxInputValueContainer;
        private Obnevio.UI.TokenTextBox uxInputValue;
        private Obnevio.UI.RtlGroupBox uxInputTypeGroup;
        private System.Windows.Forms.RadioButton uxSearchToken;
        private System.Windows.Forms.RadioButton uxSearchText;
        private LineRangeControl uxLines;
        private Obnevio.UI.RtlGroupBox uxOptionsGroup;
        private System.Windows.Forms.CheckBox uxSubInPlace;
        private System.Windows.Forms.ContextMenuStrip uxGroupsDropDown;
        private System.Windows.Forms.CheckBox uxClearToken;
        private SubstitutionWithTestControl uxSubstitutionOptions;
        private Obnevio.TokenResolver tokenResolver = new Obnevio.TokenResolver();

        public SubstitutionDialog(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider)
        {
            this.context = context;
            this.provider = provider;
            // Must run first; the following lines configure controls that InitializeComponent
            // creates, and they replace the resolver it assigns to uxInputValue.
            this.InitializeComponent();

            // bug 19990: white space and new lines will just be treated as space characters
            tokenResolver.ConvertStringNewLinesToSpaces = true;
            uxInputValue.TokenResolver = tokenResolver;
            // explicitly disable SupportsGoToDefinition because ValidateStringRecognizeToken(stripped of tokens) will ALWAYS fail -> we never give preview option
            uxInputValue.SupportsGoToDefinition = false;

            uxInputValue.CacheTokens = true;
            // With token caching on, the box asks this handler for tokens, which come from the
            // same menu that GetTokenMenu builds.
            uxInputValue.ResolveTokens += new System.EventHandler<Obnevio.UI.TokenTextBox.ResolveTokensEventArgs>(this.uxInputValue_ResolveTokens);

            // The explicit cast throws InvalidCastException if the current session does not
            // implement ISupportTokens, so the dialog can only be built while a session that does
            // is current.
            this.systemTokens = ((Obnevio.BatchProcessor.ComponentModel.ISupportTokens)Obnevio.BatchProcessor.BPManager.Instance.CurrentSession).GetTokens();

            // Registration is paired with UnregisterControl in Dispose.
            DordaRio.RegisterControl(this);
        }

        public string TokenName
        {
            get { return this.uxTokenName.Text; }
            set { this.uxTokenName.Text = value; }
        }

        public string Lines
        {
            get { return this.uxLines.PageRange; }
            set { this.uxLines.PageRange = value; }
        }

        /// <summary>
        /// Callers should set this to the token's current name; when it is left null, any non-null
        /// name differs from it and is sent to the name service.
        /// </summary>
        public string OldName
        {
            get { return oldName; }
            set { oldName = value; }
        }

        public string InputValue
        {
            get { return this.uxInputValue.Text; }
            set { this.uxInputValue.Text = value; }
        }

        public string RegularExpression
        {
            get { return this.uxSubstitutionOptions.RegularExpression; }
            set { this.uxSubstitutionOptions.RegularExpression = value; }
        }

        public string Substitution
        {
            get { return this.uxSubstitutionOptions.Substitution; }
            set { this.uxSubstitutionOptions.Substitution = value; }
        }

        public bool SubInPlace
        {
            get { return this.uxSubInPlace.Checked; }
            set { this.uxSubInPlace.Checked = value; }
        }

        public bool ClearNotFound
        {
            get { return this.uxClearToken.Checked; }
            set { this.uxClearToken.Checked = value; }
        }

        /// <summary>
        /// The getter reports Token whenever the text radio button is unchecked, including when
        /// neither button is checked; the setter maps every value other than Text to Token, and
        /// checking a button runs its CheckedChanged handler, which rearranges the other controls.
        /// </summary>
        public Obnevio.QuickFields.ComponentModel.SearchType Type
        {
            get
            {
                return uxSearchText.Checked ?
                    Obnevio.QuickFields.ComponentModel.SearchType.Text :
                    Obnevio.QuickFields.ComponentModel.SearchType.Token;
            }
            set
            {
                if (value == Obnevio.QuickFields.ComponentModel.SearchType.Text)
                {
                    uxSearchText.Checked = true;
                }
                else
                {
                    uxSearchToken.Checked = true;
                }
            }
        }

        public bool MatchCase
        {
            get { return this.uxSubstitutionOptions.MatchCase; }
            set { this.uxSubstitutionOptions.MatchCase = value; }
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                // Acts only on a real change, so setting the same value twice does no extra work;
                // the controls start editable, which matches the default of false.
                if (readOnly != value)
                {
                    readOnly = value;

                    this.uxTokenName.ReadOnly = readOnly;

                    this.uxSearchToken.Enabled = !readOnly;
                    this.uxInputValueContainer.ReadOnly = readOnly;

                    this.uxSearchText.Enabled = !readOnly;
                    this.uxLines.ReadOnly = readOnly;

                    this.uxSubstitutionOptions.ReadOnly = readOnly;

                    this.uxSubInPlace.Enabled = !readOnly;
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: the line range is checked only in
        /// text mode, and the name check is an else-if, so it runs only when the range passed or
        /// token mode is on. For example, renaming "Total" to "TOTAL" compares equal and skips the
        /// name service. With no INameService registered, any name is accepted.
        /// </summary>
        private bool ValidateForm()
        {
            if (uxSearchText.Checked && !uxLines.ValidatePageRange())
            {
                BPManager.ShowErrorBox(this.uxLines.ValidationMessage);
                return false;
            }
            else if (string.Compare(this.uxTokenName.Text, this.oldName, true) != 0)
            {
                INameService nameService = BPManager.Instance.GetService<INameService>();
                if (nameService != null)
                {
                    string message;
                    if (!nameService.ValidateTokenName(BPManager.Instance.CurrentItem, this.uxTokenName.Text, out message))
                    {
                        BPManager.ShowErrorBox(message);
                        return false;
                    }
                }
            }

            return true;
        }

        // Events handles

        private void HandleHelpClicked(object sender, System.EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// GetTokenMenu returns null when there is no current item, so an empty array is supplied
        /// instead.
        /// </summary>
        private void HandleGetTokens(object sender, Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]> e)
        {
            List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> menu = GetTokenMenu();
            e.Value = menu != null ? menu.ToArray() : new Obnevio.UI.ControlWithTokens.TokenListMenuItem[0];
        }

        /// <summary>
        /// Builds the token menu from the tokens available to the current item, minus the item's
        /// own tokens, and returns null when no item is current.
        /// </summary>
        List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> GetTokenMenu()
        {
            List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> items = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();

            ISessionItem item = BPManager.Instance.CurrentItem;
            Session session = BPManager.Instance.CurrentSession as Session;
            if (item != null)
            {
                // A copy is made so the removal loop below can change it.
                List<Obnevio.BatchProcessor.ComponentModel.Token> tokens = new List<Obnevio.BatchProcessor.ComponentModel.Token>(session.GetItemAvailableTokens(item)); // avoid using session.Tokens so we don't lock of collection

                // do not include self here because the call to GenerateMenu will include the tokens in the item passed into it.
                foreach (Obnevio.BatchProcessor.ComponentModel.Token token in tokens.ToArray())
                {
                    if (token.Parent == item)
                    {
                        tokens.Remove(token);
                    }
                }

                Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(tokens, items);
                return items;
            }
            return null;
        }

        /// <summary>
        /// CheckedChanged fires for both the button being checked and the one being unchecked, so
        /// each handler acts only on the button that became checked.
        /// </summary>
        private void uxSearchToken_CheckedChanged(object sender, System.EventArgs e)
        {
            if (uxSearchToken.Checked)
            {
                this.uxLines.Enabled = false;
                this.uxInputValueContainer.Enabled = true;

                // Sub-in-place is restored only when the input is a single non-system token;
                // otherwise the checkbox stays as uxInputValue_TextChanged left it.
                if (ShowSubInPlace())
                {
                    this.uxSubInPlace.Checked = subInPlaceWasChecked;
                    this.uxSubInPlace.Enabled = true;
                }

                this.uxClearToken.Checked = clearWasChecked;
                this.uxClearToken.Enabled = true;
            }
        }

        private void uxSearchText_CheckedChanged(object sender, System.EventArgs e)
        {
            if (uxSearchText.Checked)
            {
                this.uxInputValueContainer.Enabled = false;
                this.uxLines.Enabled = true;

                // Text mode forces both flags off and disables them, but the wasChecked fields
                // keep the user's choices for a later switch back to token mode.
                this.uxSubInPlace.Enabled = false;
                this.uxSubInPlace.Checked = false;

                this.uxClearToken.Enabled = false;
                this.uxClearToken.Checked = false;
            }
        }

        /// <summary>
        /// Only an OK close is validated, so Cancel or the close box always closes; setting
        /// e.Cancel keeps the dialog open after ValidateForm shows its error.
        /// </summary>
        private void PatternMatchingTokenDialog2_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                e.Cancel = !ValidateForm();
            }
        }

        /// <summary>
        /// Re-evaluated on every edit, so typing anything besides a single non-system token
        /// unchecks and disables sub-in-place, and restoring a valid token brings back the
        /// remembered choice.
        /// </summary>
        private void uxInputValue_TextChanged(object sender, System.EventArgs e)
        {
            bool show = ShowSubInPlace();
            if (show)
            {
                uxSubInPlace.Checked = this.subInPlaceWasChecked;
            }
            else
            {
                uxSubInPlace.Checked = false;
            }
            uxSubInPlace.Enabled = show;
        }

        /// <summary>
        /// Click is not raised when code sets Checked, so only user clicks flip the remembered flag
        /// and keep it in step with the box.
        /// </summary>
        private void uxSubInPlace_Click(object sender, System.EventArgs e)
        {
            if (uxSubInPlace.Enabled)
            {
                this.subInPlaceWasChecked = !this.subInPlaceWasChecked;
            }
        }

        private void uxClearToken_Click(object sender, System.EventArgs e)
        {
            if (this.uxClearToken.Enabled)
            {
                this.clearWasChecked = !this.clearWasChecked;
            }
        }

        // Helper functions

        private bool ShowSubInPlace()
        {
            // The value must hold exactly one token spanning the whole text, where EndIndex is the
            // last character's index; for a 10-character value, the token must run from 0 to 9.
            List<TokenParserMatch> tokenList = TokenParser.RetrieveTokens(this.uxInputValue.Text);
            if (tokenList.Count != 1 || tokenList[0].StartIndex != 0 || tokenList[0].EndIndex != uxInputValue.Text.Length - 1)
            {
                // there is more than one token in the value text box or it does not occupy the whole text
                return false;
            }

            string tokenToCheck = tokenList[0].TokenName;
            // ok so we cannot rely on Session.LocalTokens because this session might've already closed and will throw exception.
            // instead we use a static collection of all the system tokens
            foreach (Token token in systemTokens)
            {
                if (token.Name == tokenToCheck)
                {
                    return false;
                }
            }
            return true;
        }

        private void uxInputValue_ResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = GetTokenMenu();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, matching the registration made in the
            // constructor.
            DordaRio.UnregisterControl(this);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-built layout; the constructor replaces the TokenResolver assigned to
        /// uxInputValue here, and uxLines starts with a single-space range.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Obnevio.QuickFields.Processes.UI.SubstitutionDialog));
            Obnevio.TokenResolver resolver1 = new Obnevio.TokenResolver();
            this.uxTokenName = new Obnevio.UI.DragDropTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxInputValueContainer = new global::Obnevio.UI.ControlWithTokens();
            this.uxInputValue = new global::Obnevio.UI.TokenTextBox();
            this.uxInputTypeGroup = new global::Obnevio.UI.RtlGroupBox();
            this.uxLines = new Obnevio.QuickFields.Processes.UI.LineRangeControl();
            this.uxSearchText = new global::System.Windows.Forms.RadioButton();
            this.uxSearchToken = new global::System.Windows.Forms.RadioButton();
            this.uxOptionsGroup = new global::Obnevio.UI.RtlGroupBox();
            this.uxClearToken = new global::System.Windows.Forms.CheckBox();
            this.uxSubInPlace = new global::System.Windows.Forms.CheckBox();
            this.uxGroupsDropDown = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxSubstitutionOptions = new global::Obnevio.QuickFields.Processes.UI.SubstitutionWithTestControl();
            this.uxInputValueContainer.SuspendLayout();
            this.uxInputTypeGroup.SuspendLayout();
            this.uxOptionsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTokenName
            // 
            this.uxTokenName.AllowDrop = true;
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.CaptionText = null;
            this.uxTokenName.Name = "uxTokenName";
            this.uxTokenName.OnlyCopyDragDropFromOle = true;
            this.uxTokenName.UseInternalContextMenu = true;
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
            // uxInputValueContainer
            // 
            resources.ApplyResources(this.uxInputValueContainer, "uxInputValueContainer");
            this.uxInputValueContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxInputValueContainer.Controls.Add(this.uxInputValue);
            this.uxInputValueContainer.InputControl = this.uxInputValue;
            this.uxInputValueContainer.Name = "uxInputValueContainer";
            this.uxInputValueContainer.ReadOnly = false;
            this.uxInputValueContainer.RightToLeftLayout = false;
            this.uxInputValueContainer.ShowTokenList = true;
            this.uxInputValueContainer.ShowTokenDialogItem = true;
            this.uxInputValueContainer.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.HandleGetTokens);
            // 
            // uxInputValue
            // 
            this.uxInputValue.AllowDrop = true;
            resources.ApplyResources(this.uxInputValue, "uxInputValue");
            this.uxInputValue.CaptionText = null;
            this.uxInputValue.DisableFeatures = false;
            this.uxInputValue.Name = "uxInputValue";
            this.uxInputValue.OnlyCopyDragDropFromOle = true;
            this.uxInputValue.ShowTokenEditorText = null;
            this.uxInputValue.SupportsTokenEditor = true;
            resolver1.ConvertStringNewLinesToSpaces = true;
            this.uxInputValue.TokenResolver = resolver1;
            this.uxInputValue.UseInternalContextMenu = true;
            this.uxInputValue.WarningTokenColor = System.Drawing.Color.FromArgb(((int) (((byte) (255)))), ((int) (((byte) (100)))), ((int) (((byte) (0)))));
            this.uxInputValue.TextChanged += new System.EventHandler(this.uxInputValue_TextChanged);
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
            // uxOptionsGroup
            // 
            resources.ApplyResources(this.uxOptionsGroup, "uxOptionsGroup");
            this.uxOptionsGroup.Controls.Add(this.uxClearToken);
            this.uxOptionsGroup.Controls.Add(this.uxSubInPlace);
            this.uxOptionsGroup.Name = "uxOptionsGroup";
            this.uxOptionsGroup.RightToLeftLayout = false;
            this.uxOptionsGroup.TabStop = false;
            // 
            // uxClearToken
            // 
            resources.ApplyResources(this.uxClearToken, "uxClearToken");
            this.uxClearToken.Name = "uxClearToken";
            this.uxClearToken.UseVisualStyleBackColor = true;
            this.uxClearToken.Click += new System.EventHandler(this.uxClearToken_Click);
            // 
            // uxSubInPlace
            // 
            resources.ApplyResources(this.uxSubInPlace, "uxSubInPlace");
            this.uxSubInPlace.Name = "uxSubInPlace";
            this.uxSubInPlace.UseVisualStyleBackColor = true;
            this.uxSubInPlace.Click += new System.EventHandler(this.uxSubInPlace_Click);
            // 
            // uxGroupsDropDown
            // 
            this.uxGroupsDropDown.Name = "uxGroupsDropDown";
            this.uxGroupsDropDown.ShowImageMargin = false;
            resources.ApplyResources(this.uxGroupsDropDown, "uxGroupsDropDown");
            // 
            // uxSubstitutionOptions
            // 
            resources.ApplyResources(this.uxSubstitutionOptions, "uxSubstitutionOptions");
            this.uxSubstitutionOptions.MatchCase = false;
            this.uxSubstitutionOptions.Name = "uxSubstitutionOptions";
            this.uxSubstitutionOptions.ReadOnly = false;
            this.uxSubstitutionOptions.RegularExpression = "";
            this.uxSubstitutionOptions.RightToLeftLayout = false;
            this.uxSubstitutionOptions.Substitution = "";
            // 
            // SubstitutionDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxSubstitutionOptions);
            this.Controls.Add(this.uxInputTypeGroup);
            this.Controls.Add(this.uxOptionsGroup);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxTokenName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SubstitutionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PatternMatchingTokenDialog2_FormClosing);
            this.uxInputValueContainer.ResumeLayout(false);
            this.uxInputValueContainer.PerformLayout();
            this.uxInputTypeGroup.ResumeLayout(false);
            this.uxInputTypeGroup.PerformLayout();
            this.uxOptionsGroup.ResumeLayout(false);
            this.uxOptionsGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
