/*
 * Hosts a WinForms editor that builds a single token string from a token name plus optional
 * regular expression, value index, function chain and format string, and shows the result in a
 * read-only box. Assigning TokenValue parses the string and loads each sub-control while the
 * loadingToken flag is set, so change handlers fired during loading do nothing. After loading,
 * every checkbox, text or link change calls UpdateToken(true), which reads the controls and
 * rebuilds the token with TokenParser.CreateToken, stores it, displays it and raises TokenUpdated.
 * Enabled and visible states are recomputed from the checkbox, radio and ReadOnly states in
 * several handlers. The multi-value flags decide whether the index panel or the "not supported"
 * label is shown, and the function chain can change them.
 */
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace Obnevio.UI
{
    /// <summary>Control allows a token to be built up from a token, regex, and formatting string.</summary>
    public class TokenEditorControl : RtlUserControl
    {
        #region Private Variables
        /// <summary>
        /// Display name of the loaded token, taken from the parser match; reused as the base name
        /// each time the token is rebuilt.
        /// </summary>
        string tokenName;
        /// <summary>
        /// Last built or assigned token string; starts empty so a first assignment of any non-empty
        /// value triggers a load.
        /// </summary>
        string tokenValue = string.Empty;
        bool readOnly;
        /// <summary>
        /// True only while LoadTokenFromValue is pushing values into controls; both UpdateToken
        /// overloads return immediately while it is set.
        /// </summary>
        bool loadingToken;
        bool regularExpressionLicensed = true;
        bool tokenIsMultivalued;
        /// <summary>
        /// Multi-value state captured by the first TokenIsMultivalued assignment (or set directly);
        /// null until then, and the fallback whenever no applied function decides the state.
        /// </summary>
        bool? tokenStartedAsMultivalued = null;
        #endregion

        /// <summary>Creates the form.</summary>
        public TokenEditorControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();

            // Separator choices for the "all values" option; each item pairs the joining text
            // placed in the token with a localized caption.
            List<object> separatorTypes = new List<object>();
            separatorTypes.Add(new Display<string>(", ", Obnevio.Resource.MVFieldSep_Comma));
            separatorTypes.Add(new Display<string>("; ", Obnevio.Resource.MVFieldSep_Semicolon));
            separatorTypes.Add(new Display<string>(" ", Obnevio.Resource.MVFieldSep_Space));
            separatorTypes.Add(new Display<string>("", Obnevio.Resource.MVFieldSep_NewLine));
            separatorTypes.Add(new Display<string>(" | ", Obnevio.Resource.MVFieldSep_Bar));
            this.uxIndexAllSeparator.Items.AddRange(separatorTypes.ToArray());

            // set the initial state of controls
            uxRegularExpressionHost.Enabled = this.uxIncludeRegularExpression.Checked && this.uxIncludeRegularExpression.Enabled;

            // Hook up handlers that will update the token when the regular expression string changes.
            uxRegularExpression.TextChanged += new EventHandler(HandleRegularExpression_TextChanged);

            // the direction link is constant LTR
            uxIndexDirection.Text = Resource.TokenEditor_Start;
            // The direction link always lays out left to right, so under right-to-left it is
            // placed by hand to the left of its label, and the placeholder label is moved to the
            // same spot.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // Example: label at Left 200, label left margin 3, link right margin 3 and link
                // width 40 give a link Left of 154.
                uxIndexDirection.Left = uxIndexDirectionLabel.Left - uxIndexDirectionLabel.Margin.Left - uxIndexDirection.Margin.Right - uxIndexDirection.Width;
                uxIndexDirectionFaker.Left = uxIndexDirection.Left;
            }
            // The index box's inner text box drives rebuilding, and its token lookups are answered
            // with the full token list held by the container.
            this.uxIndexValue.TextBox.TextChanged += new EventHandler(IndexValue_TextChanged);
            this.uxIndexValue.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(IndexValue_ResolveTokens);
            this.uxIndexValueContainer.TokenClicked += new EventHandler<HandledEventArgs<ControlWithTokens.TokenListMenuItem>>(this.uxIndexValueContainer_TokenClicked);
            // The container's token dialog entry is hidden; tokens come only from SetTokens.
            this.uxIndexValueContainer.ShowTokenDialogItem = false;
            this.uxValueIndexFlowPanel.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Shrink;

            // Any change to the selected function chain rebuilds the token.
            this.uxSelectFunctionLink.ValueChanged += new EventHandler<ChangedEventArgs<TokenFunctionMatch[]>>(uxSelectFunctionLink_ValueChanged);
        }

        #region Public Members...

        /// <summary>This event occurs when the token has been updated.</summary>
        public event EventHandler TokenUpdated;

        /// <summary>Sets or gets the token value.</summary>
        /// <image ImagePath="Property.bmp"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string TokenValue
        {
            // After editing this is the string most recently built by UpdateToken; after an
            // assignment it is exactly the assigned string.
            get { return this.tokenValue; }
            set
            {
                // An equal value does nothing; a different one reloads every control but does not
                // raise TokenUpdated.
                if (tokenValue != value)
                    LoadTokenFromValue(value);
            }
        }

        /// <summary>Represents whether the original value specified by <see cref="TokenValue"/> can hold multiple values (MVField or E-Form table) or not..  When set to true, capabilities to extract the nth value are never enabled and when set to false it's always enabled.  This means that <see cref="TokenUpdated">TokenValue</see> can be anything that descends from a BaseToken.</summary>
        /// <image ImagePath="Property.bmp"/>
        public bool TokenIsMultivalued
        {
            get { return this.tokenIsMultivalued; }
            // The first assignment also records the starting state and passes it to the function
            // link; later assignments only change the current state and the index UI.
            set
            {
                this.tokenIsMultivalued = value;
                if (this.tokenStartedAsMultivalued == null)
                {
                    this.tokenStartedAsMultivalued = value;
                    this.uxSelectFunctionLink.TokenIsMultiValued = this.tokenIsMultivalued;
                }
                // Indexing can only be switched on for multi-valued tokens and when not read-only;
                // single-valued tokens show the "not supported" label in place of the index panel.
                this.uxIncludeIndex.Enabled = value && !this.readOnly;
                this.uxApplyIndexPanel.Visible = value;
                this.uxDoesNotSupportMVLabel.Visible = !value;
            }
        }

        /// <summary>
        /// Setting a non-null value also applies it as the current state. Because the starting
        /// state is already non-null by then, the nested setter does not pass it on to the function
        /// link.
        /// </summary>
        public bool? TokenStartedAsMultivalued
        {
            get { return this.tokenStartedAsMultivalued; }
            set
            {
                this.tokenStartedAsMultivalued = value;
                if (value != null)
                    this.TokenIsMultivalued = value.Value;
            }
        }

        /// <summary>Return the display string for token value.</summary>
        /// <image ImagePath="Property.bmp"/>
        [Browsable(false)]
        public string TokenName { get { return this.tokenName; } }

        /// <summary>Return true if the control believes this user has a license for the token editor, false otherwise.  Setting this value to false causes the regular expression user interface -- normally visible -- to be hidden.  Default is true.</summary>
        /// <image ImagePath="Property.bmp"/>
        public bool RegularExpressionLicensed
        {
            get { return this.regularExpressionLicensed; }
            set
            {
                // Only the regular expression text box is updated here; the include checkbox
                // reflects the licence the next time ReadOnly changes.
                if (regularExpressionLicensed != value)
                {
                    regularExpressionLicensed = value;
                    this.uxRegularExpression.Enabled = regularExpressionLicensed && !this.ReadOnly;
                }
            }
        }

        /// <summary>Gets and sets the read only state of the control</summary>
        /// <image ImagePath="Property.bmp"/>
        public bool ReadOnly
        {
            // Recomputes every editing control from the current checkbox and radio states so that
            // leaving read-only mode restores exactly the combinations the change handlers would
            // produce.
            set
            {
                if (readOnly != value)
                {
                    this.readOnly = value;
                    this.uxIncludeRegularExpression.Enabled = !readOnly && regularExpressionLicensed;
                    this.uxRegularExpressionHost.ReadOnly = this.readOnly;
                    this.uxApplyFunction.Enabled = !this.readOnly;
                    this.uxSelectFunctionLink.Enabled = this.uxApplyFunction.Checked && !this.ReadOnly;
                    this.uxIncludeIndex.Enabled = !this.readOnly;
                    this.uxIndexSingle.Enabled = this.uxIncludeIndex.Checked && !this.readOnly;
                    // The index number and direction are editable only with indexing on, the
                    // single-value radio chosen and the control writable; the direction link is
                    // swapped for its plain placeholder label otherwise.
                    bool fullIndexValueEditEnabled = this.uxIncludeIndex.Checked && this.uxIndexSingle.Checked && !this.readOnly;
                    this.uxIndexValueContainer.ReadOnly = this.readOnly;
                    this.uxValueIndexFlowPanel.Enabled = fullIndexValueEditEnabled;
                    this.uxIndexDirection.Visible = fullIndexValueEditEnabled;
                    this.uxIndexDirectionFaker.Visible = !fullIndexValueEditEnabled;
                    this.uxIndexAll.Enabled = this.uxIncludeIndex.Checked && !this.readOnly;
                    this.uxIndexAllSeparator.Enabled = this.uxIncludeIndex.Checked && this.uxIndexAll.Checked && !this.readOnly;
                    this.uxIncludeFormatting.Enabled = !this.readOnly;
                    this.uxFormatting.ReadOnly = this.readOnly;
                }
            }
            get
            {
                return this.readOnly;
            }
        }

        /// <summary>This method fills one or more dropdowns with the available tokens that can be used within the Token editor Control. </summary>
        /// <param name="tokens">List of basic tokens that can be inserted by the user. </param>
        /// <param name="customTokens">List of customTokens that can be used by user. </param>
        public void SetTokens(IEnumerable<ControlWithTokens.TokenListMenuItem> tokens, IEnumerable<ControlWithTokens.TokenListMenuItem> customTokens)
        {
            // Basic and custom tokens are merged into one list, basic first; either argument may
            // be null.
            var allTokens = new List<ControlWithTokens.TokenListMenuItem>();
            if (tokens != null)
                allTokens.AddRange(tokens);

            if (customTokens != null)
                allTokens.AddRange(customTokens);

            // add the method tokens
            var allInsertableTokens = new List<ControlWithTokens.TokenListMenuItem>(allTokens);

            // Custom tokens are applied only when tokens is non-null; a null tokens clears both
            // lists and hides the token button even if custom tokens were given.
            if (tokens != null)
            {
                this.uxIndexValueContainer.Tokens = allInsertableTokens.AsReadOnly();
                this.uxIndexValueContainer.AllTokens = allTokens.AsReadOnly();
                this.uxIndexValueContainer.ShowTokenButton = true;
                this.uxSelectFunctionLink.Tokens = allInsertableTokens.AsReadOnly();
                this.uxSelectFunctionLink.AllTokens = allTokens.AsReadOnly();
            }
            else
            {
                this.uxIndexValueContainer.Tokens = null;
                this.uxIndexValueContainer.AllTokens = null;
                this.uxIndexValueContainer.ShowTokenButton = false;
                this.uxSelectFunctionLink.Tokens = null;
                this.uxSelectFunctionLink.AllTokens = null;
            }
        }
        #endregion

        #region Protected and Private Members...

        /// <summary>Raise the TokenUpdated event.</summary>
        protected virtual void OnTokenUpdated()
        {
            // The handler is read from the field before invocation; no subscriber means nothing
            // happens.
            if (this.TokenUpdated != null)
                this.TokenUpdated(this, EventArgs.Empty);
        }

        /// <summary>Updates token and fires event to update display if tokenValue changed. </summary>
        /// <param name="fireEvent">If the token changed, event to refresh the display is fired only if fireEvent is true </param>
        void UpdateToken(bool fireEvent)
        {
            // Prevents handlers triggered by LoadTokenFromValue from rebuilding a half-loaded
            // token.
            if (loadingToken)
                return;

            /* Need to determine if regular expression should be included or not,
             * and if formatting should be included or not */
            string regExpOption = this.uxIncludeRegularExpression.Checked ? this.uxRegularExpression.Text : null;
            /* Retrieve the index where we are to start the value extraction.  If left
             * null, this means the user has specified all. */
            string index = null;
            // if token is enabled ...
            if (this.uxIncludeIndex.Checked)
            {
                // if only a single index is selected
                if (this.uxIndexSingle.Checked)
                {
                    // A single index is written as typed; choosing the End direction prefixes a
                    // minus sign, so "3" counted from the end becomes "-3". A null index means
                    // indexing was left off.
                    index = this.uxIndexValue.Text;
                    if (this.uxIndexDirection.Text == Resource.TokenEditor_End)
                        index = "-" + index;
                }
                // if all indexes is selected
                else if (this.uxIndexAllSeparator.SelectedItem != null && this.uxIndexAllSeparator.Text == ((Display<string>)this.uxIndexAllSeparator.SelectedItem).DisplayValue)
                    index = ((Display<string>)this.uxIndexAllSeparator.SelectedItem).Value;
                // the value was a custom value
                else
                    index = this.uxIndexAllSeparator.Text;
            }

            /* If the formatting checkbox is not checked we need to pass
             * null as the format string */
            string formatString = this.uxIncludeFormatting.Checked ? this.uxFormatting.Text : null;
            /* Reconstruct the token with the indicated indexes and the format string */
            /* reconstruct the token function, if it exists */
            string functionName = null;
            if (this.uxApplyFunction.Checked)
            {
                // The selected functions are joined into one function expression; with the
                // checkbox off functionName stays null and the functions are left out.
                functionName = TokenParser.JoinTokenFunctions(this.uxSelectFunctionLink.TokenFunctionMatches.ToArray());
            }

            // Runs before the token is built so the index panel's visibility follows the current
            // function chain.
            this.DetermineMultivalueStateFromTokenFunctions(this.uxSelectFunctionLink.TokenFunctionMatches);
            // The eighth argument is true whenever any of regular expression, index, format or
            // function is present.
            string token = TokenParser.CreateToken(
                this.tokenName,
                regExpOption,
                index,
                formatString,
                (string)null,
                true,
                (CultureInfo)null,
                regExpOption != null || index != null || formatString != null || functionName != null,
                functionName,
                true
            );

            // update the token
            this.UpdateToken(fireEvent, token);
        }

        /// <summary>
        /// Decides the current multi-value state from the applied functions, scanning from the last
        /// one backwards; the first function found that either produces multiple values or reduces
        /// them to one sets the state. Example: a chain [reduce-to-one, produce-many] yields
        /// multi-valued, because the last function is seen first. With functions unchecked, or none
        /// of either kind, the starting state is restored. Nothing happens until the starting state
        /// is known.
        /// </summary>
        private void DetermineMultivalueStateFromTokenFunctions(List<TokenFunctionMatch> functionsApplied)
        {
            // turn off multiple values if there is a token function that changes the return value from a tokenMV to a token (e.g. first or last)
            if (this.tokenStartedAsMultivalued.HasValue)
            {
                bool applied = false;
                if (this.uxApplyFunction.Checked)
                {
                    for (int i = functionsApplied.Count - 1; i >= 0; i--)
                    {
                        if (functionsApplied[i].GetDefinition().MultiValueOperation)
                        {
                            applied = true;
                            this.TokenIsMultivalued = true;
                            break;
                        }
                        else if (functionsApplied[i].GetDefinition().MultiToSingleValueOperation)
                        {
                            applied = true;
                            this.TokenIsMultivalued = false;
                            break;
                        }
                    }
                }
                if (!applied)
                    this.TokenIsMultivalued = this.tokenStartedAsMultivalued.Value;
            }
        }

        /// <summary>Updates token and fires event to update display if tokenValue changed. </summary>
        void UpdateToken(bool fireEvent, string token)
        {
            if (loadingToken)
                return;

            // The display box and the stored value are updated together; the event is optional so
            // loading can refresh the display silently.
            this.uxFormatedTokenValue.Text = token;
            this.tokenValue = token;
            if (fireEvent)
                this.OnTokenUpdated();
        }

        /// <summary>
        /// Pushes the parts of a token string into the controls, then stores and shows the string
        /// as given. Each control assignment may fire a change handler, which the loadingToken flag
        /// turns into a no-op.
        /// </summary>
        void LoadTokenFromValue(string token)
        {
            loadingToken = true;

            if (!string.IsNullOrEmpty(token))
            {
                // get the tokens
                List<TokenParserMatch> tokens = TokenParser.RetrieveTokens(token);

                // there is only supposed to be one token
                if (tokens.Count == 0)
                    tokens = TokenParser.RetrieveTokens(token, true);

                TokenParserMatch tokenMatch = tokens[0];
                this.tokenName = tokenMatch.DisplayText;

                this.uxIncludeRegularExpression.Checked = tokenMatch.IsRegExp;
                this.uxRegularExpression.Text = tokenMatch.RegExpText;

                this.uxApplyFunction.Checked = tokenMatch.IsFunction;
                List<TokenFunctionMatch> matches = tokenMatch.TokenFunctions;
                this.uxSelectFunctionLink.TokenFunctionMatches = matches;
                // Called after the function checkbox and chain are set, since the multi-value
                // decision depends on both.
                this.DetermineMultivalueStateFromTokenFunctions(this.uxSelectFunctionLink.TokenFunctionMatches);

                this.uxIncludeIndex.Checked = tokenMatch.IsIndexed;
                // For an "all values" token, a separator equal to a list item's value selects that
                // item; any other separator is placed in the combo as free text.
                if (tokenMatch.IsAllIndex)
                {
                    Display<string> matchingDisplay = null;
                    foreach (Display<string> display in this.uxIndexAllSeparator.Items)
                    {
                        if (display.Value == tokenMatch.IsAllIndexJoinChar)
                        {
                            matchingDisplay = display;
                            break;
                        }
                    }
                    if (matchingDisplay == null)
                        this.uxIndexAllSeparator.Text = tokenMatch.IsAllIndexJoinChar;
                    else
                        this.uxIndexAllSeparator.SelectedItem = matchingDisplay;
                    this.uxIndexAll.Checked = true;
                }
                else
                {
                    // A leading minus means counting from the end: "-2" loads as value "2" with
                    // the End direction, mirroring how UpdateToken writes it back.
                    if (!string.IsNullOrEmpty(tokenMatch.IndexText) && tokenMatch.IndexText.StartsWith("-"))
                    {
                        this.uxIndexValue.Text = tokenMatch.IndexText.Remove(0, 1);
                        this.uxIndexDirection.Text = Resource.TokenEditor_End;
                    }
                    else
                    {
                        this.uxIndexValue.Text = tokenMatch.IndexText;
                        this.uxIndexDirection.Text = Resource.TokenEditor_Start;
                    }
                    // the direction link is constant LTR
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        uxIndexDirection.Left = uxIndexDirectionLabel.Left - uxIndexDirectionLabel.Margin.Left - uxIndexDirection.Margin.Right - uxIndexDirection.Width;
                        uxIndexDirectionFaker.Left = uxIndexDirection.Left;
                    }
                    this.uxIndexSingle.Checked = true;
                }

                this.uxIncludeFormatting.Checked = tokenMatch.IsFormatted;
                this.uxFormatting.Text = tokenMatch.FormatText;
            }
            else
            {
                // An empty or null token resets the name, regular expression, index and formatting
                // parts to their defaults, with the index number back at 1; the function controls
                // are left as they were.
                this.tokenName = string.Empty;

                this.uxIncludeRegularExpression.Checked = false;
                this.uxRegularExpression.Text = string.Empty;

                this.uxIncludeIndex.Checked = false;
                this.uxIndexAllSeparator.SelectedItem = null;
                this.uxIndexAll.Checked = false;
                this.uxIndexValue.Text = 1.ToString();
                this.uxIndexSingle.Checked = false;

                this.uxIncludeFormatting.Checked = false;
                this.uxFormatting.Text = string.Empty;
            }

            // Cleared before the final call because UpdateToken(bool, string) also returns early
            // while the flag is set.
            this.loadingToken = false;

            // now update the edited token
            this.UpdateToken(false, token);
        }

        #region formatting section

        private void HandleIncludeFormatting_CheckedChanged(object sender, EventArgs e)
        {
            // The format text box and its help link are usable only while formatting is included;
            // the token is rebuilt either way.
            this.uxFormatting.Enabled = this.uxIncludeFormatting.Checked;
            this.uxFormattingHelp.Enabled = this.uxIncludeFormatting.Checked;
            this.UpdateToken(true);
        }

        private void HandleFormatting_TextChanged(object sender, EventArgs e)
        {
            UpdateToken(true);
        }

        #endregion formatting section

        #region regular expression section

        private void HandleIncludeRegularExpression_CheckedChanged(object sender, EventArgs e)
        {
            // The regular expression host is enabled only while its checkbox is both checked and
            // enabled, so a read-only or unlicensed state keeps it disabled.
            this.uxRegularExpressionHost.Enabled = this.uxIncludeRegularExpression.Checked && this.uxIncludeRegularExpression.Enabled;
            UpdateToken(true);
        }

        private void HandleRegularExpression_TextChanged(object sender, EventArgs e)
        {
            UpdateToken(true);
        }
        #endregion regular expression

        #region index section

        private void HandleIncludeIndex_CheckedChanged(object sender, EventArgs e)
        {
            this.uxIndexSingle.Enabled = this.uxIncludeIndex.Checked && !this.readOnly;
            // Same rule as the ReadOnly setter; the index container's own enabled state ignores
            // read-only because its ReadOnly flag already covers that.
            bool fullIndexValueEditEnabled = this.uxIncludeIndex.Checked && this.uxIndexSingle.Checked && !this.readOnly;
            this.uxIndexValueContainer.Enabled = this.uxIncludeIndex.Checked && this.uxIndexSingle.Checked;
            this.uxValueIndexFlowPanel.Enabled = fullIndexValueEditEnabled;
            this.uxIndexDirection.Visible = fullIndexValueEditEnabled;
            this.uxIndexDirectionFaker.Visible = !fullIndexValueEditEnabled;
            this.uxIndexAll.Enabled = this.uxIncludeIndex.Checked && !this.readOnly;
            this.uxIndexAllSeparator.Enabled = this.uxIncludeIndex.Checked && this.uxIndexAll.Checked && !this.readOnly;

            // if we've become enabled but the index is still empty, default it to the first value
            if (fullIndexValueEditEnabled && string.IsNullOrEmpty(this.uxIndexValue.Text))
                this.uxIndexValue.Text = "1";

            // Focus moves to the chosen radio and its text is pre-selected so typing replaces it
            // at once.
            if (this.uxIncludeIndex.Checked)
            {
                // focus on the element
                if (this.uxIndexSingle.Checked)
                {
                    this.uxIndexValue.SelectAll(); // select the value to make it easy to replace
                    this.uxIndexSingle.Focus();
                }
                else
                {
                    this.uxIndexAllSeparator.SelectAll();
                    this.uxIndexAll.Focus();
                }
            }
            this.UpdateToken(true);
        }

        private void IndexValue_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Token references typed in the index box are resolved against the full list supplied
            // by SetTokens.
            e.Tokens = this.uxIndexValueContainer.AllTokens;
        }

        private void IndexValue_TextChanged(object sender, EventArgs e)
        {
            UpdateToken(true);
        }

        /// <summary>
        /// Toggles between Start and End; the right-to-left position is recomputed because the new
        /// caption may have a different width.
        /// </summary>
        private void uxIndexDirection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // the direction link is constant LTR
            uxIndexDirection.Text = uxIndexDirection.Text == Resource.TokenEditor_Start ? Resource.TokenEditor_End : Resource.TokenEditor_Start;
            if (this.RightToLeft == RightToLeft.Yes)
            {
                uxIndexDirection.Left = uxIndexDirectionLabel.Left - uxIndexDirectionLabel.Margin.Left - uxIndexDirection.Margin.Right - uxIndexDirection.Width;
                uxIndexDirectionFaker.Left = uxIndexDirection.Left;
            }
            this.UpdateToken(true);
        }

        private void uxIndexAllSeparator_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateToken(true);
        }

        private void uxIndexAllSeparator_TextChanged(object sender, EventArgs e)
        {
            // When typed text exactly matches a list caption, that item is selected so UpdateToken
            // takes the item's value rather than the caption as the separator.
            if (uxIndexAllSeparator.SelectedItem == null)
            {
                string text = uxIndexAllSeparator.Text;
                int foundIndex = uxIndexAllSeparator.FindStringExact(text);
                if (foundIndex != -1)
                    uxIndexAllSeparator.SelectedIndex = foundIndex;
            }
            this.UpdateToken(true);
        }

        private void uxIndexDirection_TextChanged(object sender, EventArgs e)
        {
            // Keeps the placeholder label showing the same direction text, since it replaces the
            // link whenever index editing is disabled.
            uxIndexDirectionFaker.Text = uxIndexDirection.Text;
        }

        private void uxFormattingHelp_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this, HelpNavigator.Topic, "Token Formatting", true, HelpEventSource.ControlHelpLink, null);
        }

        private void uxIndexSingle_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the other radio explicitly so the two index modes never both read as checked,
            // then recomputes which index controls are editable.
            if (this.uxIndexSingle.Checked)
                this.uxIndexAll.Checked = false;

            bool fullIndexValueEditEnabled = this.uxIncludeIndex.Checked && this.uxIndexSingle.Checked && !this.readOnly;
            this.uxIndexValueContainer.Enabled = this.uxIncludeIndex.Checked && this.uxIndexSingle.Checked;
            this.uxValueIndexFlowPanel.Enabled = fullIndexValueEditEnabled;
            this.uxIndexDirection.Visible = fullIndexValueEditEnabled;
            this.uxIndexDirectionFaker.Visible = !fullIndexValueEditEnabled;

            UpdateToken(true);
        }

        private void uxIndexAll_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the single-index handler: clears the single radio and enables the separator
            // combo only for indexing on, "all" chosen and not read-only.
            if (this.uxIndexAll.Checked)
                this.uxIndexSingle.Checked = false;
            uxIndexAllSeparator.Enabled = this.uxIncludeIndex.Checked && this.uxIndexAll.Checked && !readOnly;
            this.UpdateToken(true);
        }
        #endregion

        #region function section
        private void uxApplyFunction_CheckedChanged(object sender, EventArgs e)
        {
            // The function link is usable only while functions are applied; UpdateToken then
            // includes or drops the function chain.
            this.uxSelectFunctionLink.Enabled = this.uxApplyFunction.Checked;
            UpdateToken(true);
        }

        private void uxSelectFunctionLink_ValueChanged(object sender, ChangedEventArgs<TokenFunctionMatch[]> e)
        {
            UpdateToken(true);
        }

        #endregion

        private void uxIndexValueContainer_TokenClicked(object sender, HandledEventArgs<ControlWithTokens.TokenListMenuItem> e)
        {
            // we don't know how the token will influence the value, but we can avoid deleting anything if the value wasn't empty
            int number;
            // Only a plain number is selected before insertion, so a clicked token replaces the
            // number; other text is left unselected and kept.
            if (Int32.TryParse(uxIndexValue.Text, out number))
                uxIndexValue.SelectAll(); // set the stage for the token to replace everything selected
        }

        /// <summary>
        /// Stretches the separator combo over the panel width not used by the "all" radio. Example:
        /// panel 300, radio 80, radio right margin 3, combo horizontal margins 6 give a width of
        /// 211.
        /// </summary>
        private void uxIndexAll_Resize(object sender, EventArgs e)
        {
            // Left to right the combo starts after the radio and both margins; right to left it
            // starts at its own right margin from the panel edge.
            int separatorsLeft = (this.RightToLeft == RightToLeft.No) ? uxIndexAll.Right + uxIndexAll.Margin.Right + uxIndexAllSeparator.Margin.Left : uxIndexAllSeparator.Margin.Right;
            int width = this.uxApplyIndexPanel.Width - this.uxIndexAll.Width - this.uxIndexAll.Margin.Right - this.uxIndexAllSeparator.Margin.Horizontal;
            uxIndexAllSeparator.Bounds = new Rectangle(separatorsLeft, uxIndexAllSeparator.Top, width, uxIndexAllSeparator.Height);
        }
        #endregion

        #region Designer
        System.ComponentModel.IContainer components;
        System.Windows.Forms.CheckBox uxIncludeRegularExpression;
        System.Windows.Forms.CheckBox uxIncludeIndex;
        System.Windows.Forms.CheckBox uxIncludeFormatting;
        SelneDorBox uxFormatting;
        /// <summary>
        /// Read-only box showing the token currently built or assigned.
        /// </summary>
        SelneDorBox uxFormatedTokenValue;
        System.Windows.Forms.Label label4;
        ControlWithRegularExpressions uxRegularExpressionHost;
        SelneDorBox uxRegularExpression;
        HelpLink uxFormattingHelp;
        System.Windows.Forms.ComboBox uxIndexAllSeparator;
        System.Windows.Forms.RadioButton uxIndexSingle;
        System.Windows.Forms.RadioButton uxIndexAll;
        EvsaTroLabel uxIndexDirection;
        System.Windows.Forms.Label uxIndexDirectionLabel;
        /// <summary>
        /// Plain label shown in place of the direction link whenever index editing is disabled,
        /// carrying the same text.
        /// </summary>
        System.Windows.Forms.Label uxIndexDirectionFaker;
        FlowPanel uxValueIndexFlowPanel;
        ControlWithTokens uxIndexValueContainer;
        /// <summary>
        /// Index number entry, limited to 1 through 99999 by its designer settings.
        /// </summary>
        TextBoxWithSpinControl uxIndexValue;
        System.Windows.Forms.Label uxDoesNotSupportMVLabel;
        RtlPanel uxApplyIndexPanel;
        System.Windows.Forms.CheckBox uxApplyFunction;
        TokenFunctionLink uxSelectFunctionLink;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // make sure we clear up the registration of the control
            DordaRio.UnregisterControl(this);

            // Unregistration happens before the disposing check, so it runs on every Dispose call;
            // owned components are released only when disposing is true.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenEditorControl));
            this.uxIncludeRegularExpression = new System.Windows.Forms.CheckBox();
            this.uxIncludeIndex = new System.Windows.Forms.CheckBox();
            this.uxIncludeFormatting = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxFormatedTokenValue = new SelneDorBox();
            this.uxFormatting = new SelneDorBox();
            this.uxIndexSingle = new System.Windows.Forms.RadioButton();
            this.uxDoesNotSupportMVLabel = new System.Windows.Forms.Label();
            this.uxApplyIndexPanel = new RtlPanel();
            this.uxIndexAllSeparator = new System.Windows.Forms.ComboBox();
            this.uxIndexValueContainer = new ControlWithTokens();
            this.uxIndexValue = new TextBoxWithSpinControl();
            this.uxIndexAll = new System.Windows.Forms.RadioButton();
            this.uxValueIndexFlowPanel = new FlowPanel();
            this.uxIndexDirectionLabel = new System.Windows.Forms.Label();
            this.uxIndexDirection = new EvsaTroLabel();
            this.uxIndexDirectionFaker = new System.Windows.Forms.Label();
            this.uxApplyFunction = new System.Windows.Forms.CheckBox();
            this.uxSelectFunctionLink = new TokenFunctionLink();
            this.uxFormattingHelp = new HelpLink();
            this.uxRegularExpressionHost = new ControlWithRegularExpressions();
            this.uxRegularExpression = new SelneDorBox();
            this.uxApplyIndexPanel.SuspendLayout();
            this.uxIndexValueContainer.SuspendLayout();
            this.uxValueIndexFlowPanel.SuspendLayout();
            this.uxRegularExpressionHost.SuspendLayout();
            this.SuspendLayout();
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
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.AutoEllipsis = true;
            this.label4.Name = "label4";
            // 
            // uxFormatedTokenValue
            // 
            resources.ApplyResources(this.uxFormatedTokenValue, "uxFormatedTokenValue");
            this.uxFormatedTokenValue.Name = "uxFormatedTokenValue";
            this.uxFormatedTokenValue.ReadOnly = true;
            this.uxFormatedTokenValue.UseInternalContextMenu = true;
            // 
            // uxFormatting
            // 
            resources.ApplyResources(this.uxFormatting, "uxFormatting");
            this.uxFormatting.Name = "uxFormatting";
            this.uxFormatting.UseInternalContextMenu = true;
            this.uxFormatting.TextChanged += new System.EventHandler(this.HandleFormatting_TextChanged);
            // 
            // uxIndexSingle
            // 
            resources.ApplyResources(this.uxIndexSingle, "uxIndexSingle");
            this.uxIndexSingle.AutoEllipsis = true;
            this.uxIndexSingle.Checked = true;
            this.uxIndexSingle.Name = "uxIndexSingle";
            this.uxIndexSingle.TabStop = true;
            this.uxIndexSingle.UseVisualStyleBackColor = true;
            this.uxIndexSingle.CheckedChanged += new System.EventHandler(this.uxIndexSingle_CheckedChanged);
            // 
            // uxDoesNotSupportMVLabel
            // 
            resources.ApplyResources(this.uxDoesNotSupportMVLabel, "uxDoesNotSupportMVLabel");
            this.uxDoesNotSupportMVLabel.Name = "uxDoesNotSupportMVLabel";
            // 
            // uxApplyIndexPanel
            // 
            resources.ApplyResources(this.uxApplyIndexPanel, "uxApplyIndexPanel");
            this.uxApplyIndexPanel.Controls.Add(this.uxIndexAllSeparator);
            this.uxApplyIndexPanel.Controls.Add(this.uxIndexValueContainer);
            this.uxApplyIndexPanel.Controls.Add(this.uxIndexAll);
            this.uxApplyIndexPanel.Controls.Add(this.uxValueIndexFlowPanel);
            this.uxApplyIndexPanel.Controls.Add(this.uxIndexSingle);
            this.uxApplyIndexPanel.Name = "uxApplyIndexPanel";
            this.uxApplyIndexPanel.RightToLeftLayout = false;
            // 
            // uxIndexAllSeparator
            // 
            resources.ApplyResources(this.uxIndexAllSeparator, "uxIndexAllSeparator");
            this.uxIndexAllSeparator.FormattingEnabled = true;
            this.uxIndexAllSeparator.Name = "uxIndexAllSeparator";
            this.uxIndexAllSeparator.SelectedIndexChanged += new System.EventHandler(this.uxIndexAllSeparator_SelectedIndexChanged);
            this.uxIndexAllSeparator.TextChanged += new System.EventHandler(this.uxIndexAllSeparator_TextChanged);
            // 
            // uxIndexValueContainer
            // 
            resources.ApplyResources(this.uxIndexValueContainer, "uxIndexValueContainer");
            this.uxIndexValueContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxIndexValueContainer.Controls.Add(this.uxIndexValue);
            this.uxIndexValueContainer.InputControl = this.uxIndexValue;
            this.uxIndexValueContainer.Name = "uxIndexValueContainer";
            this.uxIndexValueContainer.RightToLeftLayout = false;
            // 
            // uxIndexValue
            // 
            this.uxIndexValue.AllowDrop = true;
            resources.ApplyResources(this.uxIndexValue, "uxIndexValue");
            this.uxIndexValue.BackColor = System.Drawing.SystemColors.Window;
            this.uxIndexValue.DisplayFormat = null;
            this.uxIndexValue.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.uxIndexValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxIndexValue.Name = "uxIndexValue";
            this.uxIndexValue.ReplaceBlank = false;
            this.uxIndexValue.RightToLeftLayout = false;
            this.uxIndexValue.SupportsGoToDefinition = false;
            this.uxIndexValue.SupportsTokenEditor = true;
            this.uxIndexValue.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
            // 
            // uxIndexAll
            // 
            resources.ApplyResources(this.uxIndexAll, "uxIndexAll");
            this.uxIndexAll.Name = "uxIndexAll";
            this.uxIndexAll.TabStop = true;
            this.uxIndexAll.UseVisualStyleBackColor = true;
            this.uxIndexAll.CheckedChanged += new System.EventHandler(this.uxIndexAll_CheckedChanged);
            this.uxIndexAll.Resize += new System.EventHandler(this.uxIndexAll_Resize);
            // 
            // uxValueIndexFlowPanel
            // 
            resources.ApplyResources(this.uxValueIndexFlowPanel, "uxValueIndexFlowPanel");
            this.uxValueIndexFlowPanel.ArrangeByTabOrder = true;
            this.uxValueIndexFlowPanel.Controls.Add(this.uxIndexDirectionLabel);
            this.uxValueIndexFlowPanel.Controls.Add(this.uxIndexDirection);
            this.uxValueIndexFlowPanel.Controls.Add(this.uxIndexDirectionFaker);
            this.uxValueIndexFlowPanel.Name = "uxValueIndexFlowPanel";
            // 
            // uxIndexDirectionLabel
            // 
            resources.ApplyResources(this.uxIndexDirectionLabel, "uxIndexDirectionLabel");
            this.uxIndexDirectionLabel.Name = "uxIndexDirectionLabel";
            // 
            // uxIndexDirection
            // 
            resources.ApplyResources(this.uxIndexDirection, "uxIndexDirection");
            this.uxIndexDirection.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxIndexDirection.LookStupidLikeStandardLinkLabel = true;
            this.uxIndexDirection.Name = "uxIndexDirection";
            this.uxIndexDirection.SpaceClicksLink = true;
            this.uxIndexDirection.TabStop = true;
            this.uxIndexDirection.UseSystemPainting = true;
            this.uxIndexDirection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxIndexDirection_LinkClicked);
            this.uxIndexDirection.TextChanged += new System.EventHandler(this.uxIndexDirection_TextChanged);
            // 
            // uxIndexDirectionFaker
            // 
            resources.ApplyResources(this.uxIndexDirectionFaker, "uxIndexDirectionFaker");
            this.uxIndexDirectionFaker.Name = "uxIndexDirectionFaker";
            // 
            // uxApplyFunction
            // 
            resources.ApplyResources(this.uxApplyFunction, "uxApplyFunction");
            this.uxApplyFunction.AutoEllipsis = true;
            this.uxApplyFunction.Name = "uxApplyFunction";
            this.uxApplyFunction.UseVisualStyleBackColor = true;
            this.uxApplyFunction.CheckedChanged += new System.EventHandler(this.uxApplyFunction_CheckedChanged);
            // 
            // uxSelectFunctionLink
            // 
            resources.ApplyResources(this.uxSelectFunctionLink, "uxSelectFunctionLink");
            this.uxSelectFunctionLink.AutoEllipsis = true;
            this.uxSelectFunctionLink.LookStupidLikeStandardLinkLabel = true;
            this.uxSelectFunctionLink.Name = "uxSelectFunctionLink";
            this.uxSelectFunctionLink.SpaceClicksLink = true;
            this.uxSelectFunctionLink.TabStop = true;
            this.uxSelectFunctionLink.TokenIsMultiValued = false;
            this.uxSelectFunctionLink.UseMnemonic = false;
            this.uxSelectFunctionLink.UseSystemPainting = true;
            // 
            // uxFormattingHelp
            // 
            resources.ApplyResources(this.uxFormattingHelp, "uxFormattingHelp");
            this.uxFormattingHelp.HelpLinkStyle = HelpLinkStyle.Custom;
            this.uxFormattingHelp.Name = "uxFormattingHelp";
            this.uxFormattingHelp.SpaceBarClicksLink = false;
            this.uxFormattingHelp.TabStop = false;
            this.uxFormattingHelp.VideoUrl = null;
            this.uxFormattingHelp.WebsiteUrl = null;
            this.uxFormattingHelp.Click += new System.EventHandler(this.uxFormattingHelp_Click);
            // 
            // uxRegularExpressionHost
            // 
            resources.ApplyResources(this.uxRegularExpressionHost, "uxRegularExpressionHost");
            this.uxRegularExpressionHost.BackColor = System.Drawing.Color.Transparent;
            this.uxRegularExpressionHost.Controls.Add(this.uxRegularExpression);
            this.uxRegularExpressionHost.EnableRegexButton = true;
            this.uxRegularExpressionHost.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uxRegularExpressionHost.InputControl = this.uxRegularExpression;
            this.uxRegularExpressionHost.Name = "uxRegularExpressionHost";
            this.uxRegularExpressionHost.ReadOnly = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllGroups = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllMatches = false;
            this.uxRegularExpressionHost.RegexTestDisplaysMultiValued = false;
            this.uxRegularExpressionHost.RegexTestIsCaseSensitive = false;
            this.uxRegularExpressionHost.RightToLeftLayout = false;
            this.uxRegularExpressionHost.ShowMatchGroupsInTestResult = false;
            this.uxRegularExpressionHost.ShowRegexTest = true;
            this.uxRegularExpressionHost.TextBoxButtonSpacing = 6;
            this.uxRegularExpressionHost.UseDelimiters = false;
            // 
            // uxRegularExpression
            // 
            resources.ApplyResources(this.uxRegularExpression, "uxRegularExpression");
            this.uxRegularExpression.Name = "uxRegularExpression";
            this.uxRegularExpression.UseInternalContextMenu = true;
            this.uxRegularExpression.TextChanged += new System.EventHandler(this.HandleRegularExpression_TextChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxSelectFunctionLink);
            this.Controls.Add(this.uxApplyFunction);
            this.Controls.Add(this.uxFormattingHelp);
            this.Controls.Add(this.uxRegularExpressionHost);
            this.Controls.Add(this.uxFormatedTokenValue);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxFormatting);
            this.Controls.Add(this.uxIncludeFormatting);
            this.Controls.Add(this.uxIncludeIndex);
            this.Controls.Add(this.uxIncludeRegularExpression);
            this.Controls.Add(this.uxApplyIndexPanel);
            this.Controls.Add(this.uxDoesNotSupportMVLabel);
            this.DoubleBuffered = true;
            this.Name = "TokenEditorControl";
            this.uxApplyIndexPanel.ResumeLayout(false);
            this.uxApplyIndexPanel.PerformLayout();
            this.uxIndexValueContainer.ResumeLayout(false);
            this.uxValueIndexFlowPanel.ResumeLayout(false);
            this.uxValueIndexFlowPanel.PerformLayout();
            this.uxRegularExpressionHost.ResumeLayout(false);
            this.uxRegularExpressionHost.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
