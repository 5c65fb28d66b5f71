namespace Obnevio.QuickFields.Processes.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using Obnevio.BatchProcessor.UI;
    using Obnevio.ComponentModel;
    using Obnevio.Project;
    using Obnevio.QuickFields.ComponentModel;
    using Obnevio.QuickFields.Processes.Proxies;
    using Obnevio.UI;

    /// <summary>
    /// A dialog which can be used to edit pattern matching tokens.
    /// </summary>
    [HelpTopic(Keyword = "Pattern Matching")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is just a form and does not add to the coupling of the assembly.")]
    public partial class PatternMatchingTokenDialog2 : Form
    {
        private ITypeDescriptorContext context;

        private IServiceProvider provider;

        private string oldName;

        private bool readOnly = false;

        /// <summary>
        /// Holds the "use input value" checkbox state while text search forces it off.
        /// </summary>
        private bool useInputValueWasChecked;

        /// <summary>
        /// Initializes a new instance of the PatternMatchingTokenDialog2 class.
        /// </summary>
        /// <param name="context">The context for this builder.</param>
        /// <param name="provider">A service provider for this builder.</param>
        public PatternMatchingTokenDialog2(ITypeDescriptorContext context, IServiceProvider provider)
        {
            this.context = context;
            this.provider = provider;

            this.InitializeComponent();

            this.uxInputValue.SupportsGoToDefinition = false;
            this.uxInputValue.CacheTokens = true;
            // The token text box asks this handler for its token list. It gets the same list as
            // the container's token menu.
            this.uxInputValue.ResolveTokens += this.uxInputValue_ResolveTokens;

            this.uxPatternOptions.SingleLine = true;

            DordaRio.RegisterControl(this);

            // Marking the document invalid is not offered when the item being edited is a pattern
            // matching identification process. The ReadOnly setter also writes this checkbox's
            // Enabled state when it changes.
            this.uxMarkInvalid.Enabled = !(BPManager.Instance.PropertyViewer.Item is PatternMatchingIdentificationProcessProxy);
        }

        /// <summary>
        /// Gets or sets the name to use for the token.
        /// </summary>
        public string TokenName
        {
            get
            {
                return this.uxTokenName.Text;
            }

            set
            {
                this.uxTokenName.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the pages to search for the pattern.
        /// </summary>
        public string Lines
        {
            get
            {
                return this.uxLines.PageRange;
            }

            set
            {
                this.uxLines.PageRange = value;
            }
        }

        /// <summary>
        /// Gets or sets the old name of the token, so that we don't report an error if the name
        /// doesn't change.
        /// </summary>
        public string OldName
        {
            get
            {
                return this.oldName;
            }

            set
            {
                this.oldName = value;
            }
        }

        /// <summary>
        /// Gets or sets the value to use.
        /// </summary>
        public string InputValue
        {
            get
            {
                return this.uxInputValue.Text;
            }

            set
            {
                this.uxInputValue.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the regular expression to use.
        /// </summary>
        public string RegularExpression
        {
            get
            {
                return this.uxPatternOptions.RegularExpression;
            }

            set
            {
                this.uxPatternOptions.RegularExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the match type of the token.
        /// </summary>
        public PatternMatchingTokenType MultiValued
        {
            get
            {
                return this.uxPatternOptions.MatchType;
            }

            set
            {
                this.uxPatternOptions.MatchType = value;
            }
        }

        /// <summary>
        /// Gets or sets the search type for the tokens.
        /// </summary>
        public SearchType Type
        {
            get
            {
                // Only two search types exist here. Any value other than Text is treated as a
                // token search in both directions.
                return (this.uxSearchText.Checked) ? SearchType.Text : SearchType.Token;
            }

            set
            {
                if (value == SearchType.Text)
                {
                    this.uxSearchText.Checked = true;
                }
                else
                {
                    this.uxSearchToken.Checked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern search should be case-sensitive or not.
        /// </summary>
        public bool MatchCase
        {
            get
            {
                return this.uxPatternOptions.MatchCase;
            }

            set
            {
                this.uxPatternOptions.MatchCase = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the document containing the item should be marked invalid.
        /// </summary>
        public bool MarkInvalid
        {
            get
            {
                return this.uxMarkInvalid.Checked;
            }

            set
            {
                this.uxMarkInvalid.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the token should be cleared when the pattern does not match.
        /// </summary>
        public bool ClearInvalid
        {
            get
            {
                // The checkbox stores the opposite of this property. Checked means "keep the input
                // value when nothing matches", which means ClearInvalid is false.
                return !this.uxUseInputValueAsValue.Checked;
            }

            set
            {
                this.uxUseInputValueAsValue.Checked = !value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog controls should be read only or not.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                // This only acts on a change. The field starts false, so setting false on a new
                // dialog leaves every control in its designer state.
                if (this.readOnly != value)
                {
                    this.readOnly = value;

                    this.uxTokenName.ReadOnly = this.readOnly;

                    this.uxSearchToken.Enabled = !this.readOnly;
                    this.uxInputValueContainer.ReadOnly = this.readOnly;

                    this.uxSearchText.Enabled = !this.readOnly;
                    this.uxLines.ReadOnly = this.readOnly;

                    this.uxPatternOptions.ReadOnly = this.readOnly;

                    this.uxNoMatchesLabel.Enabled = !this.readOnly;
                    this.uxMarkInvalid.Enabled = !this.readOnly;
                    this.uxUseInputValueAsValue.Enabled = !this.readOnly;
                }
            }
        }

        /// <inheritdoc />
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private bool ValidateForm()
        {
            // A page range is only checked when page text is searched. An invalid range is ignored
            // while a token is searched.
            if (this.uxSearchText.Checked && !this.uxLines.ValidatePageRange())
            {
                BPManager.ShowErrorBox(this.uxLines.ValidationMessage);
                return false;
            }

            // The comparison ignores case. A rename that only changes case, such as "Total" to
            // "total", is not checked against the name service.
            if (string.Compare(this.uxTokenName.Text, this.oldName, true) != 0)
            {
                var s = BPManager.Instance.GetService<INameService>();

                // If no name service is registered, any new name is accepted.
                if (s != null && !s.ValidateTokenName(BPManager.Instance.CurrentItem, this.uxTokenName.Text, out string errorMessage))
                {
                    BPManager.ShowErrorBox(errorMessage);
                    return false;
                }
            }

            return true;
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        private void HandleGetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            e.Value = this.GetTokenMenu()?.ToArray() ?? new ControlWithTokens.TokenListMenuItem[0];
        }

        /// <summary>
        /// This returns null when there is no current item. Otherwise it lists every token the item
        /// can use except the ones the item itself defines, so a token cannot refer to its own
        /// outputs.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> GetTokenMenu()
        {
            var menu = new List<ControlWithTokens.TokenListMenuItem>();
            ISessionItem item = BPManager.Instance.CurrentItem;
            Session s = BPManager.Instance.CurrentSession as Session;

            if (item != null)
            {
                var tokens = new List<Token>(s.GetItemAvailableTokens(item));
                // The loop runs over a copy because removing from a list while enumerating it
                // would throw.
                foreach (Token token in tokens.ToArray())
                {
                    if (token.Parent == item)
                    {
                        tokens.Remove(token);
                    }
                }

                TokenHelper.AddTokensToMenu(tokens, menu);
                return menu;
            }

            return null;
        }

        private void uxSearchToken_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxSearchToken.Checked)
            {
                this.uxLines.Enabled = false;
                this.uxInputValueContainer.Enabled = true;

                this.uxUseInputValueAsValue.Enabled = true;
                // This restores the choice saved when text search was selected. It is false if
                // text search was never selected.
                this.uxUseInputValueAsValue.Checked = this.useInputValueWasChecked;
            }
        }

        private void uxSearchText_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxSearchText.Checked)
            {
                this.uxInputValueContainer.Enabled = false;
                this.uxLines.Enabled = true;

                this.uxUseInputValueAsValue.Enabled = false;
                // The checkbox state is saved before it is cleared, so switching back to token
                // search can restore it. Clearing it makes ClearInvalid true for text searches,
                // because there is no input value to fall back on.
                this.useInputValueWasChecked = this.uxUseInputValueAsValue.Checked;
                this.uxUseInputValueAsValue.Checked = false;
            }
        }

        private void PatternMatchingTokenDialog2_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only OK runs validation, and a failure keeps the dialog open. Cancel and the close
            // box always close it.
            if (this.DialogResult == DialogResult.OK)
            {
                e.Cancel = !this.ValidateForm();
            }
        }

        private void uxInputValue_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = this.GetTokenMenu();
        }
    }
}
