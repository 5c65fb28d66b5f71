/*
 * Edits text that contains tokens. The tree lists the available tokens, and clicking one inserts
 * it into the rich text box. When exactly one token in the text is selected, the editor shows it,
 * and edits are written back into the text. A test panel resolves the token against sample values.
 * The constructor wires all events and filters the token list once for the dialog's lifetime.
 * HelpTopic is static and shared by every open dialog through a static event that each instance
 * subscribes to and removes in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace Obnevio.UI.Tokens
{
    public partial class TokenBindingDialog : Form
    {
#pragma warning disable 0067

        /// <summary>
        /// Builds only the designer controls, while the token wiring lives in the other
        /// constructor, which chains here first.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TokenBindingDialog()
        {
            InitializeComponent();
        }

        private bool selectAllTextInitially;
        private Func<ControlWithTokens.TokenListMenuItem, bool> tokenFilter;
        private TokenResolver tokenResolver;

        /// <summary>
        /// Keeps the full unfiltered list passed in, even when a filter is given.
        /// </summary>
        private List<ControlWithTokens.TokenListMenuItem> allTokens = new List<ControlWithTokens.TokenListMenuItem>();
        private List<ControlWithTokens.TokenListMenuItem> menuTokens = new List<ControlWithTokens.TokenListMenuItem>();

        public TokenBindingDialog(List<ControlWithTokens.TokenListMenuItem> allTokens, List<ControlWithTokens.TokenListMenuItem> menuTokens = null, Func<ControlWithTokens.TokenListMenuItem, bool> tokenFilter = null)
            : this()
        {
            uxTokenTree.GetImage += new EventHandler<RequestEventArgs<Image, string>>(uxTokenTree_GetImage);
            uxTokenTree.GetRootNodeText += new EventHandler<RequestEventArgs<string>>(uxTokenTree_GetRootNodeText);

            uxText.UnknownToken += new EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem, TokenParserMatch>>(Text_UnknownToken);
            uxText.Text = string.Empty;

            // This copy is taken before the filtering below, so the field keeps the full
            // unfiltered list while a separate copy of the parameter list is filtered.
            this.allTokens.AddRange(allTokens);
            // A null menuTokens leaves this field empty, but the editor at the end of the
            // constructor receives the parameter itself.
            if (menuTokens != null)
                this.menuTokens.AddRange(menuTokens);
            this.tokenFilter = tokenFilter;

            // If we're given a token filter, remove anything that doesn't pass. We filter everything up front because the
            // filter is really global for the lifetime of the dialog. We need to filter because we don't want any unselected
            // tokens to be shown at all, which means we could rely on the tree view to filter them out, or we can just filter
            // them ourselves from the start. The tree view marks certain tokens as viewable but not insertable, or visible but
            // not reachable, depending what each is being filtered on. That's why we need to pass the unfiltered full list to
            // the constructor.
            if (tokenFilter != null)
            {
                // Copies the list before removing items so the caller's list is not changed. The
                // loop runs backward so each removal leaves unvisited indices in place: for
                // [a,b,c] where b fails, i=2 keeps c, i=1 removes b and i=0 keeps a.
                allTokens = new List<ControlWithTokens.TokenListMenuItem>(allTokens);
                for (int i = allTokens.Count - 1; i >= 0; --i)
                {
                    if (!tokenFilter(allTokens[i]))
                        allTokens.RemoveAt(i);
                }
            }

            uxText.UpdateAvailableTokens(allTokens, true);
            uxTokenTree.SetTokens(allTokens);
            uxTokenTree.PostClickFocusTarget = uxText;
            uxTokenTree.TokenClicked += new EventHandler<Obnevio.EventArgs<ControlWithTokens.TokenListMenuItem>>(TokenTree_TokenClicked);
            uxTokenTree.ResolveDelayLoadedToken += new EventHandler<Obnevio.UI.ControlWithTokens.ResolveDelayLoadedTokenEventArgs>(uxTokenTree_ResolveDelayLoadedToken);

            uxTokenEditor.TokenValue = string.Empty;
            uxTokenEditorHeader.Text = Obnevio.Resource.TokenBindingDialog_NoTokens;        // the TextChanged event hasn't fired yet, so choose the default text
            uxTokenEditor.SetTokens(menuTokens, null);

            // Right-aligns the header by hand in right-to-left layout, for example a container 400
            // wide with a header 150 wide and a right margin of 3 gives Left 247.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                uxTokenEditorHeader.Left = uxTokenEditorContainer.Width - uxTokenEditorHeader.Width - uxTokenEditorHeader.Margin.Right;

            // One resolver serves the whole dialog, and each test adds the current sample values
            // to it before resolving.
            tokenResolver = new TokenResolver();

            uxTestControl.PerformTest += new EventHandler<RequestEventArgs<string[], string[]>>(uxTestControl_PerformTest);

            // start with testing hidden but enabled
            ShowTokenTesting = false;

            uxHelp.Visible = !string.IsNullOrWhiteSpace(HelpTopic);
            // The static event holds a reference to this dialog until Dispose removes the handler.
            HelpTopicChanged += new EventHandler(HandleHelpTopicChanged);
        }

        /// <summary>
        /// Static handlers act as a fallback for every dialog when the instance GetImage handlers
        /// leave the request unhandled.
        /// </summary>
        public static event EventHandler<RequestEventArgs<Image, string>> GetImageStatic;
        public event EventHandler<RequestEventArgs<Image, string>> GetImage;

        public static event EventHandler<RequestEventArgs<string>> GetRootNodeTextStatic;

        private static event EventHandler HelpTopicChanged;
        private static string helpTopic = string.Empty;

        public event EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem, TokenParserMatch>> UnknownToken;

        /// <summary>
        /// The event fires only when the value actually changes, with a null sender because the
        /// property is static, so every subscribed dialog updates its help button.
        /// </summary>
        public static string HelpTopic
        {
            get { return helpTopic; }
            set
            {
                if (helpTopic != value)
                {
                    helpTopic = value;
                    if (HelpTopicChanged != null)
                        HelpTopicChanged(null, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public string TokenValue
        {
            get
            {
                return uxText.TokenValue;
            }
            // SelectAllTextInitially must be set before this property, because the selection is
            // chosen here, either all text or a caret at the end, followed by focus.
            set
            {
                uxText.TokenValue = value;

                if (SelectAllTextInitially)
                    uxText.SelectAll();
                else
                    uxText.Select(uxText.Text.Length, 0);

                uxText.Focus();
            }
        }

        /// <summary>
        /// The field starts true, so the constructor's assignment of false runs the hiding branch
        /// and shrinks the form by 180 pixels.
        /// </summary>
        private bool showTokenTesting = true;
        public bool ShowTokenTesting
        {
            get { return showTokenTesting; }
            set
            {
                if (showTokenTesting != value)
                {
                    showTokenTesting = value;

                    const int extraHeightForTestControl = 180;
                    if (showTokenTesting)
                    {
                        this.Height += extraHeightForTestControl;
                        this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + extraHeightForTestControl);
                        uxTestControl.Visible = true;
                    }
                    else
                    {
                        // When hiding, MinimumSize is lowered before Height, because otherwise the
                        // smaller height would be clamped by the old minimum.
                        uxTestControl.Visible = false;
                        this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height - extraHeightForTestControl);
                        this.Height -= extraHeightForTestControl;
                    }
                    uxShowTesting.Text = showTokenTesting ? Obnevio.Resource.TokenBindingDialog_HideTest : Obnevio.Resource.TokenBindingDialog_ShowTest;
                    // The plain label carries the same text so it can stand in for the link when
                    // no single token is selected.
                    uxShowTestingFake.Text = uxShowTesting.Text;

                    if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                    {
                        uxShowTesting.Left = uxTokenEditorContainer.Width - uxTokenEditorContainer.Padding.Right - uxShowTesting.Margin.Right - uxShowTesting.Width;
                        uxShowTestingFake.Left = uxShowTesting.Left;
                    }
                }
            }
        }

        public bool SelectAllTextInitially
        {
            get { return selectAllTextInitially; }
            set { selectAllTextInitially = value; }
        }

        /// <summary>
        /// Scrolls the tree vertically to ensure that the specified category's top edge is visible
        /// </summary>
        public void EnsureVisible(string category)
        {
            uxTokenTree.EnsureVisible(category);
        }

#pragma warning restore 0067

        #region Event Handling

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                HelpTopicChanged -= new EventHandler(HandleHelpTopicChanged);
                Project.DordaRio.UnregisterControl(this);
            }

            base.Dispose(disposing);
        }

        private void ShowAllText_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box disables the editor, turns off LinkMode and collapses the editor
            // panel, since Panel2Collapsed equals the Checked state.
            uxTokenEditorContainer.Enabled = !uxShowAllText.Checked;
            uxTokenEditorHeader.Enabled = !uxShowAllText.Checked;
            uxText.LinkMode = !uxShowAllText.Checked;
            uxEditorSplitContainer.Panel2Collapsed = !uxText.LinkMode;
        }

        /// <summary>
        /// Handles three cases by count: none selected, exactly one selected, or several selected.
        /// Only a single token enables the editor, the test link and the test control, and in the
        /// other two cases the plain label replaces the link.
        /// </summary>
        private void Text_SelectedTokensChanged(object sender, EventArgs e)
        {
            if (uxText.SelectedTokens.Length == 0)
            {
                uxTokenEditor.Enabled = false;
                uxTokenEditor.TokenValue = string.Empty;
                uxShowTesting.Visible = false;
                uxShowTestingFake.Visible = true;
                uxTestControl.Enabled = false;
                uxTokenEditorHeader.Text = Obnevio.Resource.TokenBindingDialog_NoTokens;
            }
            else if (uxText.SelectedTokens.Length == 1)
            {
                TokenRichTextBox.ITokenLink token = uxText.SelectedTokens[0];
                uxTokenEditor.Enabled = true;
                // A link without a resolved Token is treated as multivalued.
                bool isMultivalued = true;
                if (token.Token != null)
                    isMultivalued = token.Token.IsMultivalued;
                uxTokenEditor.TokenStartedAsMultivalued = isMultivalued;
                uxTokenEditor.TokenValue = token.FullText;
                uxShowTesting.Visible = true;
                uxShowTestingFake.Visible = false;
                uxTestControl.Enabled = true;
                uxTokenEditorHeader.Text = token.DelimitedName;
            }
            else
            {
                uxTokenEditor.Enabled = false;
                uxTokenEditor.TokenValue = string.Empty;
                uxShowTesting.Visible = false;
                uxShowTestingFake.Visible = true;
                uxTestControl.Enabled = false;
                uxTokenEditorHeader.Text = Obnevio.Resource.TokenBindingDialog_MultipleTokens;
            }

            // Runs in every case, and with zero or several tokens selected
            // uxTestControl_PerformTest answers with one empty string.
            uxTestControl.PerformTestWithCurrentValues();

            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                uxTokenEditorHeader.Left = uxTokenEditorContainer.Width - uxTokenEditorHeader.Width - uxTokenEditorHeader.Margin.Right;
        }

        private void Help_Click(object sender, EventArgs e)
        {
            ShowHelp(true);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Marks the request handled and shows help with the F1 source before letting the base
            // class raise HelpRequested.
            hevent.Handled = true;
            ShowHelp(false);
            base.OnHelpRequested(hevent);
        }

        protected virtual void OnUnknownToken(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem, TokenParserMatch> e)
        {
            if (UnknownToken != null)
                UnknownToken(sender, e);
        }

        void Text_UnknownToken(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem, TokenParserMatch> e)
        {
            OnUnknownToken(sender, e);
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Shows help about the current token binding
        /// </summary>
        private void ShowHelp(bool fromButton)
        {
            // Shows nothing when the topic is blank or whitespace. The help button passes true,
            // which maps to FormHelpButton, and F1 passes false, which maps to HelpButton.
            if (!string.IsNullOrWhiteSpace(HelpTopic))
                Project.DordaRio.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, fromButton ? Project.HelpEventSource.FormHelpButton : Project.HelpEventSource.HelpButton);
        }

        /// <summary>
        /// Updates a processing token (the one being edited)
        /// </summary>
        private void TokenEditor_TokenUpdated(object sender, EventArgs e)
        {
            // Edits are written back only when exactly one token is selected, which is the same
            // case in which the editor is enabled.
            if (uxText.SelectedTokens.Length == 1)
            {
                string value = uxTokenEditor.TokenValue;
                uxText.UpdateTokenValue(uxText.SelectedTokens[0], value);
                uxTestControl.PerformTestWithCurrentValues();
            }
        }

        private void ShowTesting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowTokenTesting = !ShowTokenTesting;
        }

        /// <summary>
        /// Inserts the selected token in the text box
        /// </summary>
        private void TokenTree_TokenClicked(object sender, Obnevio.EventArgs<ControlWithTokens.TokenListMenuItem> e)
        {
            uxText.InsertToken(e.Value);
        }

        private void uxTokenTree_ResolveDelayLoadedToken(object sender, Obnevio.UI.ControlWithTokens.ResolveDelayLoadedTokenEventArgs e)
        {
            try
            {
                // The callback supplies the delayed tokens, which are returned to the tree and
                // added to the text box's known tokens, unless the result is null.
                List<ControlWithTokens.TokenListMenuItem> tokens = e.UserData.InvokeCallback();
                e.Value = tokens;

                if (tokens != null)
                    uxText.UpdateAvailableTokens(tokens, false);
            }
            catch (Exception ex)
            {
                // On failure, shows the token's display name and the exception message, then
                // returns a null value with Handled false.
                string message = string.Format(Obnevio.Resource.TokenBindingDialog_DelayLoadTokensFailed, e.UserData.Display, ex.Message);
                RtlMessageBox.ShowError(this, message, Obnevio.Resource.TokenBindingDialog);
                e.Value = null;
                e.Handled = false;
            }
        }

        private void uxTokenTree_GetImage(object sender, Obnevio.RequestEventArgs<Image, string> e)
        {
            // The instance handlers run first, and the static ones run only if the request is
            // still unhandled, with this dialog as sender in both cases.
            if (GetImage != null)
                GetImage(this, e);

            if (!e.Handled && GetImageStatic != null)
                GetImageStatic(this, e);
        }

        private void uxTokenTree_GetRootNodeText(object sender, Obnevio.RequestEventArgs<string> e)
        {
            if (GetRootNodeTextStatic != null)
                GetRootNodeTextStatic(this, e);
        }

        private void uxTokenEditorContainer_Resize(object sender, EventArgs e)
        {
            // multiline labels don't auto-ellipsize so we do it manually
            uxTokenEditorHeader.MaximumSize = new Size(uxTokenEditorContainer.Width - uxTokenEditorHeader.Margin.Horizontal, uxTokenEditorHeader.Font.Height);
        }

        private void HandleHelpTopicChanged(object sender, EventArgs e)
        {
            uxHelp.Visible = !string.IsNullOrWhiteSpace(HelpTopic);
        }

        private void uxTestControl_PerformTest(object sender, RequestEventArgs<string[], string[]> e)
        {
            // Testing needs exactly one selected token, and without one the result is a single
            // empty string.
            if (uxText.SelectedTokens.Length == 1)
            {
                TokenRichTextBox.ITokenLink token = uxText.SelectedTokens[0];
                string[] multivaluedTestValues = e.UserData;

                // Null sample values leave e.Value unset.
                if (multivaluedTestValues == null)
                    return;

                try
                {
                    // Registers the samples under the editor's current token name, then resolves
                    // the token's full text into an array of results.
                    tokenResolver.AddToken(uxTokenEditor.TokenName, multivaluedTestValues);
                    e.Value = tokenResolver.ResolveTokensToArray(token.FullText);
                }
                catch (Exception ex)
                {
                    // Any failure is returned as a one-item result holding the message, so the
                    // test panel shows the error rather than throwing.
                    e.Value = new string[] { ex.Message };
                }
            }
            else
            {
                e.Value = new string[] { string.Empty };
            }
        }
        #endregion
    }
}
