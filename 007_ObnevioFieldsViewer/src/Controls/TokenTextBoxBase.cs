/*
 * A masked text field that parses its own text into tokens on a background worker and draws
 * coloured underlines under them. Each text change sends a snapshot of Text to the worker. The
 * finished result replaces the token list, every token is classified through the ValidateToken
 * event, and the matching ranges go to the nested UnderliningComponent, which paints them after
 * the base control's WM_PAINT. The same token list drives right-click and double-click selection
 * and the token placed in the context menu's Tag. Three static switches apply to all instances
 * through static events, and DisableFeatures can also turn features off for one instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    internal class TokenTextBoxBase  : LfMaskedField
    {
        #region Fields (10) 

        /// <summary>
        /// Tokens from the most recent completed parse, with inclusive StartIndex and EndIndex. The
        /// list is replaced as a whole when the worker finishes and cleared when features turn off.
        /// </summary>
        private List<TokenParserMatch> tokens = new List<TokenParserMatch>();
        private Color validTokenColor = Color.Green;
        private Color warningTokenColor = Color.FromArgb(255, 100, 0);
        private Color invalidTokenColor = Color.Red;
        private bool disableFeatures;
        /// <summary>
        /// False when the text contains a character whose direction is opposite to the control's
        /// RightToLeft setting. While it is false no underlines are painted and hit-testing skips
        /// its geometric check.
        /// </summary>
        private bool hasCorrectRightToLeftness = true;
        /// <summary>
        /// Parses run on this worker's thread, one at a time. The argument is a snapshot of Text,
        /// not the live control.
        /// </summary>
        private BackgroundWorker tokenizer;
        private UnderliningComponent underliningComponent;

        /// <summary>
        /// Set by OnTokensChanged when any token fails validation, whether or not invalid
        /// underlining is enabled.
        /// </summary>
        private bool hasInvalidTokens = false;
        /// <summary>
        /// Set when the text changes while a parse is running. The completion handler then drops
        /// that stale result and starts a fresh parse of the current Text.
        /// </summary>
        private bool needsReparse = false;
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These static switches, like disableAllFeatures below, are shared by every instance. They
        /// change through the static properties, which notify instances through static events.
        /// </summary>
        private static bool enableInvalidTokenUnderlining = true;
        private static bool enableValidTokenUnderlining = false;

        private static bool disableAllFeatures = false;
 
        #endregion Fields 

        #region Constructors (1) 
 
        public TokenTextBoxBase()
        {
            InitializeComponent();
            this.UseInternalContextMenu = true;
            this.underliningComponent = new UnderliningComponent(this);
            this.tokenizer = new BackgroundWorker();
            this.tokenizer.DoWork += new DoWorkEventHandler(this.Tokenizer_DoWork);
            this.tokenizer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Tokenizer_RunWorkerCompleted);
            // These are instance handlers on static events, and the static events keep each
            // subscribed control reachable, which is why Dispose removes all three.
            DisableAllFeaturesChanged += new EventHandler(TokenTextBoxBase_DisableAllFeaturesChanged);
            EnableInvalidTokenUnderliningChanged += new EventHandler(TokenTextBoxBase_EnableInvalidTokenUnderliningChanged);
            EnableValidTokenUnderliningChanged += new EventHandler(TokenTextBoxBase_EnableValidTokenUnderliningChanged);
        }
 
        #endregion Constructors 

        #region Events (5) 

        /// <summary>
        /// Raised with a null sender by the static property setters; each live instance reacts
        /// through its own handler.
        /// </summary>
        private static event EventHandler DisableAllFeaturesChanged;
        private static event EventHandler EnableInvalidTokenUnderliningChanged;
        private static event EventHandler EnableValidTokenUnderliningChanged;
        /// <summary>
        /// Raised once per token each time tokens are reclassified. Handlers clear IsValid to mark
        /// a token invalid; with no handler, every token counts as valid.
        /// </summary>
        public event EventHandler<ValidateTokenEventArgs> ValidateToken;
 
        #endregion Events 

        #region Properties (6) 
 
        public static bool EnableInvalidTokenUnderlining
        {
            get { return enableInvalidTokenUnderlining; }
            set
            {
                if (enableInvalidTokenUnderlining != value)
                {
                    enableInvalidTokenUnderlining = value;
                    if (EnableInvalidTokenUnderliningChanged != null)
                        EnableInvalidTokenUnderliningChanged(null, EventArgs.Empty);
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
                    if (EnableValidTokenUnderliningChanged != null)
                        EnableValidTokenUnderliningChanged(null, EventArgs.Empty);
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
                    if (DisableAllFeaturesChanged != null)
                        DisableAllFeaturesChanged(null, EventArgs.Empty);
                }
            }
        }

        public virtual bool DisableFeatures
        {
            // Features are off if either the global switch or this instance's own flag is set.
            // Setting the instance flag reruns the same enable/disable logic that the global
            // switch triggers.
            get { return DisableAllFeatures || disableFeatures; }
            set
            {
                if (disableFeatures != value)
                {
                    disableFeatures = value;
                    OnDisableAllFeaturesChanged();
                }
            }
        }

        [DefaultValue(typeof(Color), "0, 128, 0")]
        [Category("Appearance")]
        public Color ValidTokenColor
        {
            get { return validTokenColor; }
            set 
            {
                if (validTokenColor != value)
                {
                    validTokenColor = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(Color), "255, 0, 0")]
        [Category("Appearance")]
        public Color WarningTokenColor
        {
            get { return warningTokenColor; }
            set
            {
                if (warningTokenColor != value)
                {
                    warningTokenColor = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(Color), "255, 0, 0")]
        [Category("Appearance")]
        public Color InvalidTokenColor
        {
            get { return invalidTokenColor; }
            set 
            {
                if (invalidTokenColor != value)
                {
                    invalidTokenColor = value;
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public bool HasInvalidTokens
        {
            get { return hasInvalidTokens; }
        }
 
        #endregion Properties 

        #region Methods (22) 

        // Public Methods (5) 

        public void ReparseTokens()
        {
            // Starts a parse of the current Text, or, if one is running, sets needsReparse so the
            // completion handler starts it. Calling RunWorkerAsync on a busy BackgroundWorker
            // would throw.
            if (DisableFeatures)
                return;


            this.Invalidate();
            if (tokenizer.IsBusy)
                needsReparse = true;
            else
                tokenizer.RunWorkerAsync(this.Text);
        }

        internal class ValidateTokenEventArgs : EventArgs
        {
            #region Fields (2) 

            private TokenParserMatch token;
            /// <summary>
            /// Defaults to true, so a token stays valid unless a ValidateToken handler says
            /// otherwise.
            /// </summary>
            private bool valid = true;

            #endregion Fields 

            #region Constructors (1) 

            public ValidateTokenEventArgs(TokenParserMatch token)
            {
                this.token = token;
            }

            #endregion Constructors 

            #region Properties (2) 

            public bool IsValid
            {
                get { return this.valid; }
                set { this.valid = value; }
            }

            public TokenParserMatch Token
            {
                get { return this.token; }
            }

            #endregion Properties 
        }

        // Protected Methods (16) 

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Direction agreement is recomputed before the parse is queued, because both painting
            // and hit-testing depend on it.
            hasCorrectRightToLeftness = HasCorrectRightToLeftness(Text, RightToLeft == RightToLeft.Yes);

            // Same queue-or-flag logic as ReparseTokens.
            if (!DisableFeatures)
            {
                this.Invalidate();
                if (tokenizer.IsBusy)
                    needsReparse = true;
                else
                    tokenizer.RunWorkerAsync(this.Text);
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            hasCorrectRightToLeftness = HasCorrectRightToLeftness(Text, RightToLeft == RightToLeft.Yes);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!DisableFeatures)
            {
                if (e.Button == MouseButtons.Right)
                {
                    TokenParserMatch token = GetTokenAtPoint(e.Location);
                    if (token != null)
                    {
                        // EndIndex is inclusive, hence the +1: a token at 4..9 selects 6
                        // characters starting at index 4.
                        Select(token.StartIndex, token.EndIndex - token.StartIndex + 1);
                        ScrollToCaret();
                    }
                    // Tag is set even when no token is hit, so the context menu sees null rather
                    // than the token from an earlier click.
                    InternalContextMenu.Tag = token;
                }

                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (!DisableFeatures)
            {
                this.Invalidate();
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (!DisableFeatures)
            {
                TokenParserMatch token = GetTokenAtPoint(e.Location);
                if (token != null)
                {
                    Select(token.StartIndex, token.EndIndex - token.StartIndex + 1);
                    ScrollToCaret();
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool returnValue = base.ProcessCmdKey(ref msg, keyData);

            if (!DisableFeatures)
            {
                this.Invalidate();
            }

            return returnValue;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The Apps (menu) key opens the internal context menu at the control's centre. Tag
            // holds the token that exactly matches the current selection, or null.
            if(keyData == Keys.Apps && !DisableFeatures && UseInternalContextMenu)
            {
                TokenParserMatch token = GetSelectedToken();
                InternalContextMenu.Tag = token;
                OnShowCustomContextMenu(new Point(Width / 2, Height / 2));
                return true;
            }
            
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Linear scan that returns the first token whose span equals the selection exactly, so a
        /// partial selection finds nothing.
        /// </summary>
        protected TokenParserMatch GetSelectedToken()
        {
            foreach (TokenParserMatch token in tokens)
            {
                if (IsTokenSelected(token))
                {
                    return token;
                }
            }

            return null;
        }

        protected bool IsTokenSelected(TokenParserMatch token)
        {
            return SelectionStart == token.StartIndex && SelectionLength == (token.EndIndex - token.StartIndex) + 1;
        }

        protected virtual bool IsTokenValid(TokenParserMatch token)
        {
            // A fresh args object is made per call, so one token's verdict cannot carry over to
            // the next token.
            ValidateTokenEventArgs e = new ValidateTokenEventArgs(token);
            OnValidateToken(e);
            return e.IsValid;
        }

        protected virtual void OnValidateToken(ValidateTokenEventArgs e)
        {
            if (ValidateToken != null)
                ValidateToken(this, e);
        }

        protected virtual void OnDisableAllFeaturesChanged()
        {
            // Disabling empties the token list and stops underline painting at once. Enabling
            // starts a parse unless one is already running, in which case that parse's result
            // refills the list.
            if (DisableFeatures)
            {
                this.tokens.Clear();
                this.underliningComponent.Enabled = false;
                this.Invalidate();
            }
            else
            {
                if (!tokenizer.IsBusy)
                {
                    tokenizer.RunWorkerAsync(this.Text);
                }
                this.underliningComponent.Enabled = true;
                this.Invalidate();
            }
        }

        protected virtual void OnEnableInvalidTokenUnderliningChanged()
        {
            // Both underlining switches only change which tokens get ranges, so the existing token
            // list is reclassified without reparsing.
            OnTokensChanged();
        }

        protected virtual void OnEnableValidTokenUnderliningChanged()
        {
            OnTokensChanged();
        }

        protected override void WndProc(ref Message m)
        {
            // The base control paints the text first, then the underlines are drawn over it. They
            // are skipped while text direction and control direction disagree.
            if (m.Msg == WinAPI.WM_PAINT)
            {
                this.Invalidate();
                base.WndProc(ref m);
                if (hasCorrectRightToLeftness)
                    this.underliningComponent.DoCustomPaint();
            }
            else
                base.WndProc(ref m);
        }

        protected Point GetContextMenuLocation(int startIndex, int endIndex)
        {
            int startLine = GetLineFromCharIndex(startIndex);
            int endLine = GetLineFromCharIndex(endIndex);
            // For a token that spans lines, the menu anchors at the start of its last line;
            // otherwise it anchors at the token's first character.
            int pointIndex = startLine == endLine ? startIndex : GetFirstCharIndexFromLine(endLine);

            Point location = GetPositionFromCharIndex(pointIndex);

            // If the token is empty and this is the start of a new line, GetPositionFromCharIndex will return an X = 65535
            // To work around this, we assume its position is at the left edge
            location.X = (location.X > 65000) ? 2 : location.X;

            // In right-to-left mode, a single-line anchor moves by the measured width of the text
            // from startIndex to endIndex, less 2. A multi-line anchor's X is mirrored against the
            // control width.
            if (RightToLeft == RightToLeft.Yes)
            {
                if (startLine == endLine)
                {
                    Size size = TextRenderer.MeasureText(Text.Substring(startIndex, endIndex - startIndex), Font, new Size(Width, Font.Height), TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
                    location.X += size.Width - 2;
                }
                else
                {
                    location.X = Width - location.X;
                }

            }

            // The point lies one font height below the anchor plus a small gap: with the anchor at
            // (10, 20), a 13-pixel font and Multiline false, the result is (10, 36).
            int multilineOffset = Multiline ? 1 : 3;
            return new Point(location.X, location.Y + Font.Height + multilineOffset);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing with a new delegate instance works because delegate equality compares
                // target and method.
                DisableAllFeaturesChanged -= new EventHandler(TokenTextBoxBase_DisableAllFeaturesChanged);
                EnableInvalidTokenUnderliningChanged -= new EventHandler(TokenTextBoxBase_EnableInvalidTokenUnderliningChanged);
                EnableValidTokenUnderliningChanged -= new EventHandler(TokenTextBoxBase_EnableValidTokenUnderliningChanged);

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods 

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Returns half the rendered width of the character at charIndex. GetStartAndEnd adds it to
        /// the X of a line's last character when a range runs to the end of that line.
        /// </summary>
        private static int GetCharWidth(TextBox textbox, int charIndex)
        {
            return TextRenderer.MeasureText(textbox.Text[charIndex].ToString(), textbox.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width / 2;
        }

        /// <summary>
        /// Returns false as soon as one character's bidirectional type from GetStringTypeEx
        /// (CTYPE2) is the strong direction opposite to the control's. Empty text, a failed call or
        /// an exception all count as agreement.
        /// </summary>
        private bool HasCorrectRightToLeftness(string str, bool charactersShouldbeRightToLeft)
        {
            if (string.IsNullOrEmpty(str))
                return true;

            try
            {
                WinAPI.CTYPE2 correct_algo =  charactersShouldbeRightToLeft ? WinAPI.CTYPE2.LEFTTORIGHT : WinAPI.CTYPE2.RIGHTTOLEFT;

                ushort[] algos;
                if (WinAPI.GetStringTypeEx(WinAPI.Locale.LOCALE_SYSTEM_DEFAULT, WinAPI.InfoType.CTYPE2, str, out algos))
                {
                    // Bounded by both lengths in case the returned array and the string differ in
                    // size.
                    for (int i = 0; i < algos.Length && i < str.Length; i++)
                    {
                        if (algos[i] == (int)correct_algo)
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user, then swallowed, and the method falls through to
                // true.
                ShowErrorMessage(ex);
            }
            
            return true;
        }

        #region Event Handlers (12) 

        private void Tokenizer_DoWork(object sender, DoWorkEventArgs e)
        {            
            // Runs on the worker thread, so it reads only the string argument and touches no
            // control state.
            e.Result = TokenParserMatch.FromCore(TokenParser.RetrieveTokens((string)e.Argument, true));
        }

        private void Tokenizer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A newer edit arrived during the parse, so this result is discarded without touching
            // tokens and the parse restarts on the current Text.
            if (needsReparse)
            {
                this.needsReparse = false;
                tokenizer.RunWorkerAsync(this.Text);
                return;
            }

            // Exceptions from ValidateToken handlers raised inside OnTokensChanged land here and
            // are reported in a message box.
            try
            {
                // e.Result is read only when there was no error or cancellation, because reading
                // it otherwise throws.
                if (!e.Cancelled && e.Error == null)
                {
                    this.tokens = (List<TokenParserMatch>)e.Result;
                    OnTokensChanged();
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex);
            }

        }

        private void ShowErrorMessage(Exception ex)
        {
            MessageBox.Show(ex.Message, "Fields Viewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void OnTokensChanged()
        {
            // Rebuilds every underline range from scratch. Invalid tokens get InvalidTokenColor
            // and warned valid tokens get WarningTokenColor, both only when
            // EnableInvalidTokenUnderlining is set; plain valid tokens get ValidTokenColor only
            // when EnableValidTokenUnderlining is set.
            this.underliningComponent.UnderlineRanges.Clear();
            hasInvalidTokens = false;

            foreach (TokenParserMatch match in tokens)
            {
                if (IsTokenValid(match))
                {
                    if (match.HasWarning)
                    {
                        if (EnableInvalidTokenUnderlining)
                        {
                            // Ranges keep the token's inclusive start and end, so a token at 4..9
                            // becomes (4, 9, colour).
                            Tuple<int, int, Color> range = new Tuple<int, int, Color>(match.StartIndex, match.EndIndex,
                                WarningTokenColor);
                            this.underliningComponent.UnderlineRanges.Add(range);
                        }
                    }
                    else if (EnableValidTokenUnderlining)
                    {
                        Tuple<int, int, Color> range = new Tuple<int, int, Color>(match.StartIndex, match.EndIndex,
                            ValidTokenColor);
                        this.underliningComponent.UnderlineRanges.Add(range);
                    }
                }
                else
                {
                    if (EnableInvalidTokenUnderlining)
                    {
                        Tuple<int, int, Color> range = new Tuple<int, int, Color>(match.StartIndex, match.EndIndex,
                                InvalidTokenColor);
                        this.underliningComponent.UnderlineRanges.Add(range);
                    }
                    hasInvalidTokens = true;
                }
            }

            Invalidate();
        }

        private TokenParserMatch GetTokenAtPoint(Point location)
        {
            // GetCharIndexFromPosition snaps to the nearest character even far from the text. In
            // multi-line mode, a click outside that character's line band therefore returns no
            // token.
            int index = GetCharIndexFromPosition(location);
            int y = GetPositionFromCharIndex(index).Y;

            if (Multiline &&
                (location.Y < y || location.Y > (y + Font.Height)))
                    return null;

            TokenParserMatch token = null;
            foreach (TokenParserMatch match in tokens)
            {
                // A token whose span holds the index is checked against its per-line rectangles.
                // In single-line mode only the horizontal extent has to match.
                if (match.StartIndex <= index && match.EndIndex >= index)
                {
                    if (hasCorrectRightToLeftness)
                    {
                        Rectangle[] bounds;
                        if (UnderliningComponent.GetBounds(this, match.StartIndex, match.EndIndex, out bounds))
                        {
                            foreach (Rectangle rect in bounds)
                            {
                                bool result = rect.Contains(location);
                                if (!result && !Multiline)
                                {
                                    // We only need to check that we're within the text horizontally
                                    result = location.X >= rect.X && location.X < rect.Right;
                                }

                                if (result)
                                {
                                    return match;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the directions disagree, the first token whose span holds the index
                        // is returned without any geometric check.
                        token = match;
                        break;
                    }
                }
            }

            // Null when nothing matched, including when every span match failed its geometric
            // test.
            return token;
        }

        #region Events for settings (8)

        private void TokenTextBoxBase_DisableAllFeaturesChanged(object sender, EventArgs e)
        {
            OnDisableAllFeaturesChanged();
        }

        private void TokenTextBoxBase_EnableInvalidTokenUnderliningChanged(object sender, EventArgs e)
        {
            OnEnableInvalidTokenUnderliningChanged();
        }

        private void TokenTextBoxBase_EnableValidTokenUnderliningChanged(object sender, EventArgs e)
        {
            OnEnableValidTokenUnderliningChanged();
        }

        #endregion

        #endregion Event Handlers 

        /// <summary>
        /// Draws a short bar under each range in UnderlineRanges. The owner refills the list and
        /// calls DoCustomPaint after every WM_PAINT.
        /// </summary>
        private class UnderliningComponent  : CustomTextBoxComponent
        {
            #region Static Fields (1) 

            /// <summary>
            /// Static, so one brush per colour is created and then reused by every instance on
            /// every paint.
            /// </summary>
            private static Dictionary<Color, SolidBrush> brushCache = new Dictionary<Color, SolidBrush>();

            #endregion Static Fields 
            #region Fields (1) 

            /// <summary>
            /// Each entry is (inclusive start index, inclusive end index, colour).
            /// </summary>
            private List<Tuple<int, int, Color>> underlineRanges = new List<Tuple<int, int, Color>>();

            #endregion Fields 

            #region Constructors (1) 

            public UnderliningComponent(TextBox textbox)
                : base(textbox)
            {
            }

            #endregion Constructors 

            #region Properties (1) 

            public IList<Tuple<int, int, Color>> UnderlineRanges
            {
                get { return this.underlineRanges; }
            }

            #endregion Properties 

            #region Static Methods (2) 

            /// <summary>
            /// Splits an inclusive character range into one rectangle per line, each at its line's
            /// Y and one font height tall. The result is false if any line segment failed in
            /// GetStartAndEnd, though rectangles are still produced for all segments.
            /// </summary>
            public static bool GetBounds(TextBox textbox, int startIndex, int endIndex, out Rectangle[] bounds)
            {
                int startLine = textbox.GetLineFromCharIndex(startIndex);
                int endLine = textbox.GetLineFromCharIndex(endIndex);
                bool result = true;

                List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int,int>>();

                if (startLine == endLine)
                {
                    pairs.Add(new KeyValuePair<int, int>(startIndex, endIndex));
                }
                else
                {
                    for (int i = startLine; i <= endLine; i++)
                    {
                        if (i == startLine)
                        {
                            pairs.Add(new KeyValuePair<int, int>(startIndex, textbox.GetFirstCharIndexFromLine(i + 1) - 1));
                        }
                        else if (i == endLine)
                        {
                            pairs.Add(new KeyValuePair<int, int>(textbox.GetFirstCharIndexFromLine(i), endIndex));
                        }
                        else
                        {
                            pairs.Add(new KeyValuePair<int, int>(textbox.GetFirstCharIndexFromLine(i), textbox.GetFirstCharIndexFromLine(i + 1) - 1));
                        }
                    }
                }

                List<Rectangle> boundsList = new List<Rectangle>();
                foreach (KeyValuePair<int, int> pair in pairs)
                {
                    int start, end;
                    int y = textbox.GetPositionFromCharIndex(pair.Key).Y;

                    result &= GetStartAndEnd(textbox, pair.Key, pair.Value, out start, out end);

                    // In right-to-left layout, X positions decrease along the text, so the
                    // rectangle starts at end and is start - end wide.
                    if (textbox.RightToLeft == RightToLeft.No)
                        boundsList.Add(new Rectangle(start, y, end - start, textbox.Font.Height));
                    else
                        boundsList.Add(new Rectangle(end, y, start - end, textbox.Font.Height));
                }

                bounds = boundsList.ToArray();

                return result;
            }

            #endregion Static Methods 

            #region Methods (2) 

            // Protected Methods (1) 

            protected override void OnCustomPaint(TextBox textbox, Graphics g)
            {
                // Underline thickness in pixels, the same for multi-line and single-line boxes.
                int multilineOffset = 2;
                foreach (Tuple<int, int, Color> pair in underlineRanges)
                {
                    Rectangle[] bounds;
                    // A range whose bounds failed, such as one lying only on empty lines, is
                    // skipped entirely.
                    if (GetBounds(textbox, pair.Item1, pair.Item2, out bounds))
                    {
                        if (!brushCache.ContainsKey(pair.Item3))
                            brushCache.Add(pair.Item3, new SolidBrush(pair.Item3));

                        foreach (Rectangle bound in bounds)
                        {
                            // The bar sits one pixel below the text rectangle, or one pixel inside
                            // it for a multi-line box taller than its preferred height. With
                            // Bottom 17, the bar covers rows 18 and 19.
                            int adjustment = (textbox.Multiline && textbox.Height > textbox.PreferredHeight) ? -1 : 1;
                            g.FillRectangle(brushCache[pair.Item3], bound.X, bound.Bottom + adjustment, bound.Width, multilineOffset);
                        }
                    }
                }
                base.OnCustomPaint(textbox, g);
            }

            /// <summary>
            /// Converts an inclusive range on one line into pixel X positions: start is the first
            /// character's X, and end is the X of the character after the last, where the range
            /// stops.
            /// </summary>
            private static bool GetStartAndEnd(TextBox textbox, int startIndex, int endIndex, out int start, out int end)
            {
                start = textbox.GetPositionFromCharIndex(startIndex).X;
                end = textbox.GetPositionFromCharIndex(endIndex + 1).X;

                int startLine = textbox.GetLineFromCharIndex(startIndex);
                int endLine = textbox.GetLineFromCharIndex(endIndex + 1);
                // If the character after the range is on the next line, end is instead the X of
                // the last character before that line plus GetCharWidth.
                if (startLine != endLine)
                {
                    int newEndIndex = textbox.GetFirstCharIndexFromLine(endLine) - 1;
                    end = textbox.GetPositionFromCharIndex(newEndIndex).X + GetCharWidth(textbox, newEndIndex);
                }
                

                // Empty tokens will both start and end on empty lines, and will potentially return the same coordinates.  
                // To rectify this, we just offset the end in this case
                if (end == 0)
                {
                    if (textbox.RightToLeft == RightToLeft.No)
                        end = textbox.GetPositionFromCharIndex(endIndex).X + 3;
                    else
                        end = textbox.GetPositionFromCharIndex(endIndex).X - 3;
                }
                // If both start and end return 65535, it's probably just empty lines, and so we will return false
                else if(start > 65000 && end > 65000)
                {
                    return false;    
                }


                // If start returns 65535 and end doesn't, there is likely something wrong with Windows.Forms.TextBox,
                // which dynamically determines the correct coordinate when a redraw occurs.
                // We'll account for this by defaulting to the starting edge of the textbox
                if (start > 65000)
                    start = textbox.RightToLeft == RightToLeft.No ? 2 : textbox.Width - 2;

                // If end returns 65535 and start doesn't, something is wrong with Windows.Forms.TextBox as well
                // To account for this, we create a default end that's the min or max of the textbox 
                // (respective of right to leftness
                if (end > 65000)
                    end = textbox.RightToLeft == RightToLeft.No ? textbox.Width - 2 : 2;

                return true;
            }

            #endregion Methods 
        }
    }
}
