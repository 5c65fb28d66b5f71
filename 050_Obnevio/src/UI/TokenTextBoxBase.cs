/*
 * A masked text field that parses its text into tokens on a background worker after each text
 * change, underlines each token by validity, and lets mouse or keyboard pick the token under the
 * pointer. Parser results are flattened by ProcessMatches into the tokens list with absolute
 * offsets, and OnTokensChanged validates each entry through IsTokenValid and the ValidateToken
 * event, rebuilding the underlining component's ranges. The underlines are painted after each
 * WM_PAINT, and RedrawUnderlines invalidates only thin strips under each line, including when a
 * 250 ms timer sees the selection move. Three static switches are shared by every instance, and
 * their changes reach each instance through static events subscribed in the constructor and
 * removed in Dispose. Right-click and the Apps key select a token and store it in the internal
 * context menu's Tag for the menu handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Windows.Forms;
using Obnevio.Project;

namespace Obnevio.UI
{
    public class TokenTextBoxBase : LfMaskedField
    {
        /// <summary>
        /// Handed to ValidateToken handlers for one token; IsValid starts true, so with no handler
        /// attached every token counts as valid and a handler marks a token invalid by setting it
        /// to false.
        /// </summary>
        public class ValidateTokenEventArgs : EventArgs
        {
            private TokenParserMatch token;
            private bool handled, valid = true;


            public ValidateTokenEventArgs(TokenParserMatch token)
            {
                this.token = token;
            }


            public bool IsValid { get { return valid; } set { valid = value; } }


            public TokenParserMatch Token { get { return token; } }


            public bool Handled { get { return handled; } set { handled = value; } }
        }


        /// <summary>
        /// Pairs a parser match with its absolute start in the whole text, because the match's own
        /// indexes are relative to the string it was parsed from, so only their difference is used.
        /// </summary>
        protected class TokenParserMatchEx
        {
            private TokenParserMatch match;
            private int startIndex;


            public TokenParserMatchEx(TokenParserMatch match, int startIndex = 0)
            {
                this.match = match;
                this.startIndex = startIndex;
            }


            public TokenParserMatch Match { get { return match; } }


            public int StartIndex { get { return startIndex; } }


            /// <summary>
            /// Inclusive range: a match with StartIndex 3 and EndIndex 7 gives Length 5.
            /// </summary>
            public int Length { get { return Match.EndIndex - Match.StartIndex + 1; } }


            /// <summary>
            /// Inclusive end in absolute terms: with startIndex 12 and Length 5 this is 16.
            /// </summary>
            public int EndIndex { get { return startIndex + Length - 1; } }
        }


        public event EventHandler<ValidateTokenEventArgs> ValidateToken;


        /// <summary>
        /// Static, so one change notifies every live instance; each instance must unsubscribe in
        /// Dispose or these events keep it reachable.
        /// </summary>
        private static event EventHandler DisableAllFeaturesChanged, EnableInvalidTokenUnderliningChanged,
            EnableValidTokenUnderliningChanged;


        /// <summary>
        /// Per-instance switch; DisableFeatures ORs it with the static DisableAllFeatures.
        /// </summary>
        private bool disableFeatures;
        private static bool enableInvalidTokenUnderlining = true, enableValidTokenUnderlining = false, disableAllFeatures = false;


        private BackgroundWorker tokenizer;
        private Color validTokenColor = Color.Green, warningTokenColor = Color.Orange, invalidTokenColor = Color.FromArgb(225, 0, 40);
        private Obnevio.ComponentModel.IUnderliningComponent underliningComponent;
        /// <summary>
        /// Flattened tokens in absolute positions; nested tokens sit before the token that contains
        /// them, because ProcessMatches adds children first.
        /// </summary>
        private List<TokenParserMatchEx> tokens = new List<TokenParserMatchEx>();
        /// <summary>
        /// needsReparse records that the text changed while the worker was busy; RunWorkerCompleted
        /// then discards that result and parses again.
        /// </summary>
        private bool hasInvalidTokens = false, isNotBidirectional = true, needsReparse = false;
        private Timer selectionChangedTimer;
        /// <summary>
        /// Selection snapshot the timer compares against to decide whether underlines need
        /// repainting.
        /// </summary>
        private int selectionStartAtLastRedraw, selectionLengthAtLastRedraw;
        /// <summary>
        /// Token found at the latest single left click; the double-click handler prefers it over a
        /// fresh lookup, and a click off any token sets it to null.
        /// </summary>
        private TokenParserMatchEx tokenAtMouseDown;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// The timer starts at once and polls the selection for the control's whole lifetime until
        /// Dispose stops it.
        /// </summary>
        public TokenTextBoxBase()
        {
            InitializeComponent();

            this.UseInternalContextMenu = true;

            tokenizer = new BackgroundWorker();
            tokenizer.DoWork += Tokenizer_DoWork;
            tokenizer.RunWorkerCompleted += Tokenizer_RunWorkerCompleted;

            selectionChangedTimer = new Timer();
            selectionChangedTimer.Interval = 250;
            selectionChangedTimer.Tick += SelectionChangedTimer_Tick;
            selectionChangedTimer.Start();

            TokenTextBoxBase.DisableAllFeaturesChanged += TokenTextBoxBase_DisableAllFeaturesChanged;
            TokenTextBoxBase.EnableInvalidTokenUnderliningChanged += TokenTextBoxBase_EnableInvalidTokenUnderliningChanged;
            TokenTextBoxBase.EnableValidTokenUnderliningChanged += TokenTextBoxBase_EnableValidTokenUnderliningChanged;
        }


        public static bool EnableInvalidTokenUnderlining
        {
            get { return enableInvalidTokenUnderlining; }
            // Setters raise their static event only on an actual change, with a null sender
            // because no instance owns the value.
            set
            {
                if (enableInvalidTokenUnderlining != value)
                {
                    enableInvalidTokenUnderlining = value;
                    if (EnableInvalidTokenUnderliningChanged != null) { EnableInvalidTokenUnderliningChanged(null, EventArgs.Empty); }
                }
            }
        }


        public static bool EnableValidTokenUnderlining
        {
            get { return enableValidTokenUnderlining; }
            set
            {
                if (enableValidTokenUnderlining != value)
                {
                    enableValidTokenUnderlining = value;
                    if (EnableValidTokenUnderliningChanged != null) { EnableValidTokenUnderliningChanged(null, EventArgs.Empty); }
                }
            }
        }


        public static bool DisableAllFeatures
        {
            get { return disableAllFeatures; }
            set
            {
                if (disableAllFeatures != value)
                {
                    disableAllFeatures = value;
                    if (DisableAllFeaturesChanged != null) { DisableAllFeaturesChanged(null, EventArgs.Empty); }
                }
            }
        }


        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public virtual bool DisableFeatures
        {
            // True if either the global or the local switch is on, so clearing the local one has
            // no effect while DisableAllFeatures stays set.
            get { return (TokenTextBoxBase.DisableAllFeatures || disableFeatures); }
            set
            {
                if (disableFeatures != value)
                {
                    disableFeatures = value;
                    // Reuses the global handler; if the global switch is still on, it takes the
                    // disabling branch again.
                    this.OnDisableAllFeaturesChanged();
                }
            }
        }


        [DefaultValue(typeof(Color), "Green")]
        [Category("TokenTextBox")]
        public Color ValidTokenColor
        {
            get { return validTokenColor; }
            set
            {
                if (validTokenColor != value)
                {
                    // Only invalidates the strips; existing ranges keep the color they were built
                    // with, so the new color shows once OnTokensChanged next rebuilds them. The
                    // same holds for the other two colors.
                    validTokenColor = value;
                    this.InvalidateUnderlining();
                }
            }
        }


        [DefaultValue(typeof(Color), "Orange")]
        [Category("TokenTextBox")]
        public Color WarningTokenColor
        {
            get { return warningTokenColor; }
            set
            {
                if (warningTokenColor != value)
                {
                    warningTokenColor = value;
                    this.InvalidateUnderlining();
                }
            }
        }


        [DefaultValue(typeof(Color), "225, 0, 40")]
        [Category("TokenTextBox")]
        public Color InvalidTokenColor
        {
            get { return invalidTokenColor; }
            set
            {
                if (invalidTokenColor != value)
                {
                    invalidTokenColor = value;
                    this.InvalidateUnderlining();
                }
            }
        }


        [Browsable(false)]
        public bool HasInvalidTokens { get { return hasInvalidTokens; } }

        /// <summary>
        /// When set, characters that a file path may not hold cannot be typed.
        /// </summary>
        [DefaultValue(false)]
        public bool RestrictCharactersToValidPathCharacters { get; set; }

        /// <summary>
        /// With the restriction on, a typed invalid path character is swallowed by Handled and
        /// never reaches the base; control characters such as backspace always pass.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (RestrictCharactersToValidPathCharacters && !char.IsControl(e.KeyChar)
                && Array.IndexOf(System.IO.Path.GetInvalidPathChars(), e.KeyChar) >= 0)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }



        /// <summary>
        /// True when the text's direction agrees with the RightToLeft setting; when false,
        /// underlines are not painted and IsPointWithinToken accepts every point.
        /// </summary>
        protected bool HasCorrectRightToLeftness { get { return isNotBidirectional; } }


        protected Obnevio.ComponentModel.IUnderliningComponent UnderliningComponent
        {
            get
            {
                // Created lazily through the virtual factory, so a subclass override of
                // CreateUnderliningComponent takes effect on first use.
                if (underliningComponent == null) { underliningComponent = this.CreateUnderliningComponent(); }
                return underliningComponent;
            }
        }


        public void ReparseTokens()
        {
            if (!this.DisableFeatures)
            {
                // While a parse is running only one follow-up is queued, and it reads Text when it
                // starts, so several quick changes collapse into one re-run on the latest text.
                if (!tokenizer.IsBusy) { tokenizer.RunWorkerAsync(this.Text); }
                else { needsReparse = true; }
            }
        }


        protected virtual Obnevio.ComponentModel.IUnderliningComponent CreateUnderliningComponent()
        {
            return new TextboxUnderliningComponent(this);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Static events hold delegates to this instance; removing them lets the control be
                // collected.
                DisableAllFeaturesChanged -= TokenTextBoxBase_DisableAllFeaturesChanged;
                EnableInvalidTokenUnderliningChanged -= TokenTextBoxBase_EnableInvalidTokenUnderliningChanged;
                EnableValidTokenUnderliningChanged -= TokenTextBoxBase_EnableValidTokenUnderliningChanged;

                if (selectionChangedTimer != null)
                {
                    // Detached and stopped before disposal so no tick can redraw a disposed
                    // control.
                    selectionChangedTimer.Tick -= SelectionChangedTimer_Tick;
                    selectionChangedTimer.Stop();
                    selectionChangedTimer.Dispose();
                    selectionChangedTimer = null;
                }

                if (tokenizer != null)
                {
                    tokenizer.Dispose();
                    // Set to null so RunWorkerCompleted won't start a queued re-parse after
                    // disposal.
                    tokenizer = null;
                }

                if (underliningComponent != null)
                {
                    underliningComponent.Dispose();
                    underliningComponent = null;
                }
            }

            base.Dispose(disposing);
        }


        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Recomputed on every change because the direction check depends on the characters now
            // in the text.
            isNotBidirectional = this.Text.HasCorrectRightToLeftness(RightToLeft == System.Windows.Forms.RightToLeft.Yes);

            // IsDisposed guard: text can change during teardown, after the worker is gone.
            if (!this.DisableFeatures && !IsDisposed)
            {
                if (!tokenizer.IsBusy) { tokenizer.RunWorkerAsync(this.Text); }
                else { needsReparse = true; }
            }
        }


        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            isNotBidirectional = this.Text.HasCorrectRightToLeftness(RightToLeft == System.Windows.Forms.RightToLeft.Yes);
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!this.DisableFeatures)
            {
                // Only single clicks are recorded, so the second click of a double-click doesn't
                // overwrite the token found at the first.
                if (e.Button == MouseButtons.Left && e.Clicks == 1) { tokenAtMouseDown = GetTokenAtPoint(e.Location); }

                if (e.Button == MouseButtons.Right)
                {
                    var match = GetTokenAtPoint(e.Location);

                    if (match != null)
                    {
                        // Right-click selects the whole token under the pointer before the menu
                        // opens.
                        Select(match.StartIndex, match.Length);
                        ScrollToCaret();
                    }

                    // Assigned even when match is null, so the menu never acts on a token from an
                    // earlier click.
                    SelneDorBox.InternalContextMenu.Tag = match;
                }
            }
        }


        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (!this.DisableFeatures)
            {
                if (e.Button == MouseButtons.Left)
                {
                    var match = tokenAtMouseDown != null ? tokenAtMouseDown : GetTokenAtPoint(e.Location);

                    if (match != null)
                    {
                        Select(match.StartIndex, match.Length);
                        ScrollToCaret();
                    }
                }
            }
        }


        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The Apps key opens the same menu at the control's centre; returning true marks the
            // key as handled.
            if (keyData == Keys.Apps && !this.DisableFeatures && this.UseInternalContextMenu)
            {
                // The wrapper, as on right-click: the menu handlers read it as a TokenParserMatchEx.
                SelneDorBox.InternalContextMenu.Tag = tokens.Find(IsTokenSelected);

                OnShowCustomContextMenu(new Point(this.Width / 2, this.Height / 2));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }


        protected TokenParserMatch GetSelectedToken()
        {
            // Returns the first token whose range equals the selection exactly, or null when none
            // does.
            foreach (TokenParserMatchEx token in tokens)
            {
                if (IsTokenSelected(token)) { return token.Match; }
            }

            return null;
        }


        protected bool IsTokenSelected(TokenParserMatchEx token)
        {
            // Exact match only: a token at 4 with Length 6 is selected only for SelectionStart 4
            // and SelectionLength 6, not for a partial or wider selection.
            return this.SelectionStart == token.StartIndex && this.SelectionLength == token.Length;
        }


        protected virtual bool IsTokenValid(TokenParserMatch token)
        {
            // Runs for every token on every rebuild; an override can decide validity without
            // raising the event.
            var e = new ValidateTokenEventArgs(token);
            OnValidateToken(e);
            return e.IsValid;
        }


        protected virtual void OnValidateToken(ValidateTokenEventArgs e)
        {
            if (ValidateToken != null) { ValidateToken(this, e); }
        }


        protected virtual void OnDisableAllFeaturesChanged()
        {
            // Disabling clears tokens at once; enabling parses only if the worker is idle, and the
            // finished parse rebuilds the ranges.
            if (this.DisableFeatures)
            {
                tokens.Clear();
                this.UnderliningComponent.Enabled = false;
                this.InvalidateUnderlining();
            }
            else
            {
                if (!tokenizer.IsBusy) { tokenizer.RunWorkerAsync(this.Text); }
                this.UnderliningComponent.Enabled = true;
                this.InvalidateUnderlining();
            }
        }


        protected virtual void OnEnableInvalidTokenUnderliningChanged()
        {
            // The underlining switches are read inside OnTokensChanged, so a full rebuild applies
            // them.
            this.OnTokensChanged();
        }


        protected virtual void OnEnableValidTokenUnderliningChanged()
        {
            this.OnTokensChanged();
        }


        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM.PAINT)
            {
                // The base paints the text first so the underlines are drawn on top of it.
                base.WndProc(ref m);

                if (HasCorrectRightToLeftness && this.UnderliningComponent.InterceptPaintMessage) { UnderliningComponent.HandlePaintMessage(); }
            }
            else
            {
                base.WndProc(ref m);
            }
        }


        protected override void OnBeforeProcessingKeyDown(LfMaskedField.BeforeProcessingKeyDownEventArgs e)
        {
            // When the mask is enforced, Shift+D5 inserts a token through InsertToken and Handled
            // keeps normal key processing from running.
            if (e.IsMaskBeingEnforced && e.KeyCode == Keys.D5 && e.Shift)
            {
                InsertToken("%");
                e.Handled = true;
            }

            base.OnBeforeProcessingKeyDown(e);
        }


        protected void InvalidateUnderlining()
        {
            this.RedrawUnderlines();
        }


        protected void RedrawUnderlines()
        {
            if (!IsDisposed)
            {
                // Empty text counts as line 0, so the loop still covers line 0.
                var lastLine = this.GetLineFromCharIndex(Math.Max(this.Text.Length - 1, 0));

                // Invalidates a strip for every line up to and including the last, not the whole
                // control.
                for (var lineNumber = 0; lineNumber <= lastLine; lineNumber++)
                {
                    var beginningOfLine = base.GetFirstCharIndexFromLine(lineNumber);
                    // Bottom of the line's text, where the 2-pixel underline strip sits. Empty text
                    // has no character there, so its line 0 is at the top, as .NET gives it.
                    var lineHeight = (this.Text.Length == 0 ? Point.Empty : this.GetPositionFromCharIndex(beginningOfLine)).Y + Font.Height;

                    // Moves the 2-pixel strip up one pixel for a multiline box taller than its
                    // preferred height, down one otherwise. With Font.Height 13 and the line's
                    // first character at Y 1, the strip covers Y 15 to 16, or 13 to 14 in the
                    // taller case.
                    var extraSpace = Multiline && Height > this.PreferredHeight ? -1 : 1;

                    var updateRect = new Rectangle(0, lineHeight + extraSpace, this.Width, 2);

                    base.Invalidate(updateRect);
                }
            }
        }


        protected virtual void OnTokensChanged()
        {
            if (!IsDisposed)
            {
                // Ranges and the invalid flag are rebuilt from scratch on each call.
                UnderliningComponent.UnderlineRanges.Clear();
                hasInvalidTokens = false;

                foreach (TokenParserMatchEx token in tokens)
                {
                    // Valid with a warning uses WarningTokenColor but only under
                    // EnableInvalidTokenUnderlining; valid without warning needs
                    // EnableValidTokenUnderlining; invalid uses InvalidTokenColor under
                    // EnableInvalidTokenUnderlining.
                    if (IsTokenValid(token.Match))
                    {
                        if (token.Match.HasWarning)
                        {
                            if (TokenTextBoxBase.EnableInvalidTokenUnderlining)
                            {
                                TextboxUnderliningRange newRange = new TextboxUnderliningRange(token.StartIndex, token.EndIndex, WarningTokenColor);
                                UnderliningComponent.UnderlineRanges.Add(newRange);
                            }
                        }
                        else if (TokenTextBoxBase.EnableValidTokenUnderlining)
                        {
                            TextboxUnderliningRange newRange = new TextboxUnderliningRange(token.StartIndex, token.EndIndex, ValidTokenColor);
                            UnderliningComponent.UnderlineRanges.Add(newRange);
                        }
                    }
                    else
                    {
                        if (TokenTextBoxBase.EnableInvalidTokenUnderlining)
                        {
                            TextboxUnderliningRange newRange = new TextboxUnderliningRange(token.StartIndex, token.EndIndex, InvalidTokenColor);
                            UnderliningComponent.UnderlineRanges.Add(newRange);
                        }
                        // Set whether or not invalid underlining is enabled, so HasInvalidTokens
                        // reports validity independent of display.
                        hasInvalidTokens = true;
                    }
                }

                this.InvalidateUnderlining();
            }
        }


        private void SelectionChangedTimer_Tick(object sender, EventArgs e)
        {
            // A repaint happens only when start or length differs from the snapshot, so ticks with
            // an unchanged selection do nothing.
            if (selectionStartAtLastRedraw != this.SelectionStart || selectionLengthAtLastRedraw != this.SelectionLength)
            {
                selectionStartAtLastRedraw = this.SelectionStart;
                selectionLengthAtLastRedraw = this.SelectionLength;
                RedrawUnderlines();
            }
        }


        private void Tokenizer_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread and uses only the text passed as argument, never the control.
            e.Result = TokenParser.RetrieveTokens((string)e.Argument, true);
        }


        private void Tokenizer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A change arrived during this parse, so its result is stale: it is dropped and the
            // current Text is parsed instead.
            if (needsReparse && tokenizer != null)
            {
                needsReparse = false;
                tokenizer.RunWorkerAsync(this.Text);
            }
            else
            {
                try
                {
                    // A failed or cancelled parse leaves the previous tokens in place; exceptions
                    // while applying a result, including those from validation handlers, are shown
                    // through BaseProject.ShowErrorMessage.
                    if (!e.Cancelled && e.Error == null)
                    {
                        tokens.Clear();
                        this.ProcessMatches((List<TokenParserMatch>)e.Result);
                        this.OnTokensChanged();
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
            }
        }


        /// <summary>
        /// Recursive: offsets add up level by level. A match at offset 0 with IndexStartIndex 5
        /// holding an index token at StartIndex 2 gives absolute 7; an argument at StartIndex 10
        /// holding a token at 1 gives 11. Children are added before their parent.
        /// </summary>
        private void ProcessMatches(List<TokenParserMatch> matches, int startIndexOffset = 0)
        {
            foreach (TokenParserMatch match in matches)
            {
                //check if we are looking at a index token
                if (match.HasIndexTokens) { ProcessMatches(match.IndexTokens, startIndexOffset + match.IndexStartIndex); }

                if (match.IsFunction)
                {
                    //get function chain
                    foreach (TokenFunctionMatch function in match.TokenFunctions)
                    {
                        foreach (TokenFunctionParameter argument in function.Arguments)
                        {
                            //get each parameter and try to retrieve tokens from the parameters
                            var tokens = TokenParser.RetrieveTokens(argument.DelimitedParameterString);
                            ProcessMatches(tokens, startIndexOffset + argument.StartIndex);
                        }
                    }
                }

                tokens.Add(new TokenParserMatchEx(match, startIndexOffset + match.StartIndex));
            }
        }


        private TokenParserMatchEx GetTokenAtPoint(Point location)
        {
            var index = this.GetCharIndexFromPosition(location);
            var locationY = this.GetPositionFromCharIndex(index).Y;

            // GetCharIndexFromPosition gives the nearest character even for a point off the text,
            // so in multiline mode a point outside that character's line height finds no token.
            if (!this.Multiline || (location.Y >= locationY && location.Y <= locationY + this.Font.Height))
            {
                int startIndex = index, endIndex = index;

                // A point inside the selection widens the search to the whole selection, so
                // right-clicking a selected outer token finds that outer token again.
                if (this.SelectionLength > 0 && index >= this.SelectionStart && index < this.SelectionStart + this.SelectionLength)
                {
                    startIndex = this.SelectionStart;
                    endIndex = this.SelectionStart + this.SelectionLength - 1;
                }

                TokenParserMatchEx beginToken = null;
                // Scans backward for the nearest token starting at or before startIndex that
                // covers the point; the forward scan finds the nearest one ending at or after
                // endIndex.
                for (int i = startIndex; i >= 0; i--)
                {
                    foreach (TokenParserMatchEx t in tokens)
                    {
                        if (t.StartIndex == i && IsPointWithinToken(location, t))
                        {
                            beginToken = t;
                            break;
                        }
                    }

                    if (beginToken != null) { break; }
                }

                TokenParserMatchEx endToken = null;
                for (int i = endIndex; i < this.Text.Length; i++)
                {
                    foreach (TokenParserMatchEx t in tokens)
                    {
                        if (t.EndIndex == i && IsPointWithinToken(location, t))
                        {
                            endToken = t;
                            break;
                        }
                    }
                    if (endToken != null) { break; }
                }

                // Two different hits mean nesting, so the token that starts earlier, the outer
                // one, wins. Example: outer 0 to 9 and inner 3 to 5; a click on 4 finds the inner
                // one both ways, and a click on 7 skips the inner one and finds the outer one both
                // ways.
                if (beginToken != endToken)
                {
                    if (beginToken == null) { return endToken; }
                    else if (endToken == null) { return beginToken; }
                    else if (beginToken.StartIndex < endToken.StartIndex) { return beginToken; }
                    else { return endToken; }
                }
                else
                {
                    return beginToken;
                }
            }
            else
            {
                return null;
            }
        }


        private bool IsPointWithinToken(Point location, TokenParserMatchEx token)
        {
            // Bounds can hold several rectangles for one token; single-line mode tests only X, so
            // a click anywhere in a rectangle's column counts.
            if (HasCorrectRightToLeftness)
            {
                Rectangle[] bounds;
                if (TextboxUnderliningComponent.GetBounds(this,
                    token.StartIndex, token.EndIndex, out bounds))
                {
                    foreach (var bound in bounds)
                    {
                        bool contains;
                        if (Multiline) { contains = bound.Contains(location); }
                        else { contains = location.X >= bound.X && location.X < bound.Right; }

                        if (contains) { return true; }
                    }
                }

                return false;
            }
            else
            {
                return true;
            }
        }


        #region Events


        private void TokenTextBoxBase_DisableAllFeaturesChanged(object sender, EventArgs e)
        {
            this.OnDisableAllFeaturesChanged();
        }


        private void TokenTextBoxBase_EnableInvalidTokenUnderliningChanged(object sender, EventArgs e)
        {
            this.OnEnableInvalidTokenUnderliningChanged();
        }


        private void TokenTextBoxBase_EnableValidTokenUnderliningChanged(object sender, EventArgs e)
        {
            this.OnEnableValidTokenUnderliningChanged();
        }


        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
