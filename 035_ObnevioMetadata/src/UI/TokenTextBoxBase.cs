namespace Obnevio.Metadata.UI
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using Obnevio.Metadata.Token;

    public class TokenTextBoxBase : LfMaskedField
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_MOUSEWHEEL = 0x020A;

        private IContainer components;
        private BackgroundWorker tokenizer;
        private List<TokenParserMatch> tokens = new List<TokenParserMatch>();
        private bool hasInvalidTokens;
        private bool needsReparse;

        /// <summary>
        /// Lines a multiline box shows before scrolling; never below 4.
        /// </summary>
        private int lineCountWithoutScroll = 4;

        #region events

        public event EventHandler<Obnevio.Metadata.ValidateTokenEventArgs> ValidateToken;

        #endregion events

        #region properties

        [Browsable(false)]
        public bool HasInvalidTokens
        {
            get { return this.hasInvalidTokens; }
        }

        [Browsable(false)]
        public int LineCountWithoutScroll
        {
            get { return this.lineCountWithoutScroll; }
            // Values under 4 are ignored. Height is lines × font height + 7; for example, font
            // height 15 and 5 lines give 82.
            set
            {
                // Allow larger number than 4
                if (value >= 4)
                {
                    this.lineCountWithoutScroll = value;
                    this.Height = (int)((this.Font.Height * value) + 7);
                }
            }
        }

        #endregion properties

        #region other members

        public TokenTextBoxBase()
        {
            this.InitializeComponent();
            this.UseInternalContextMenu = true;

            // Parsing runs on a BackgroundWorker. Its completion handler runs on the thread that
            // started it, which is where tokens are replaced and validated.
            this.tokenizer = new BackgroundWorker();
            this.tokenizer.DoWork += new DoWorkEventHandler(Tokenizer_DoWork);
            this.tokenizer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Tokenizer_RunWorkerCompleted);
        }

        private void Tokenizer_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = TokenParser.RetrieveTokens((string)e.Argument, true);
        }

        private void Tokenizer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The text changed while parsing, so the result is stale. It is dropped and the
            // current text is parsed again.
            if (this.needsReparse)
            {
                this.needsReparse = false;
                this.tokenizer.RunWorkerAsync(this.Text);
            }
            else
            {
                try
                {
                    if (!e.Cancelled && e.Error == null)
                    {
                        // The token list is replaced only on a completed, error-free run.
                        // Otherwise the previous tokens stay.
                        this.tokens = (List<TokenParserMatch>)e.Result;
                        this.OnTokensChanged();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from token validation handlers are shown to the user instead of
                    // escaping the worker callback.
                    RtlMessageBox.ShowError(this.FindForm(), ex.Message);
                }
            }
        }

        private void OnTokensChanged()
        {
            // using the metadata parser, determine if any instances of metadata tokens are present in the
            // current text and set the invalid tokens flag accordingly.
            this.hasInvalidTokens = false;
            // Scanning stops at the first invalid token. Invalidate repaints the box so the new
            // state becomes visible.
            foreach (TokenParserMatch token in this.tokens)
            {
                if (!this.IsTokenValid(token))
                {
                    this.hasInvalidTokens = true;
                    break;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Returns the first token whose span exactly matches the selection, or null when none
        /// does.
        /// </summary>
        protected TokenParserMatch GetSelectedToken()
        {
            foreach (TokenParserMatch token in this.tokens)
            {
                if (this.IsTokenSelected(token))
                {
                    return token;
                }
            }
            return null;
        }


        /// <summary>
        /// Example: StartIndex 4 and EndIndex 9 match only when the selection starts at 4 with
        /// length 6.
        /// </summary>
        protected bool IsTokenSelected(TokenParserMatch token)
        {
            // note: while TokenParserMatch.EndIndex is inclusive of the last character the token, 
            // the right side of the range check in the condition below is not since it is an expression
            // of the form [start, end)
            if (this.SelectionStart == token.StartIndex
                && this.SelectionLength == (token.EndIndex - token.StartIndex + 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validity is whatever IsValid holds after OnValidateToken and its overrides have run.
        /// </summary>
        protected virtual bool IsTokenValid(TokenParserMatch token)
        {
            Obnevio.Metadata.ValidateTokenEventArgs e = new Obnevio.Metadata.ValidateTokenEventArgs(token);
            OnValidateToken(e);
            return e.IsValid;
        }

        protected virtual void OnValidateToken(Obnevio.Metadata.ValidateTokenEventArgs e)
        {
            if (this.ValidateToken != null)
                this.ValidateToken(this, e);

        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PAINT:
                    this.Invalidate();
                    base.WndProc(ref m);
                    break;
                case WM_MOUSEWHEEL:
                    // A multiline box with no more lines than lineCountWithoutScroll passes the
                    // wheel to its parent, so the surrounding container scrolls. This requires a
                    // non-null Parent.
                    if (this.Multiline && this.Lines.Length <= this.lineCountWithoutScroll)
                    {
                        WinAPI.SendMessage(this.Parent.Handle, m.Msg, m.WParam, m.LParam);
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        #endregion other members

        protected Point GetContextMenuLocation(int startIndex, int endIndex)
        {
            int startMatchLine = this.GetLineFromCharIndex(startIndex);
            int endMatchLine = this.GetLineFromCharIndex(endIndex);

            // For a token that spans lines, the menu anchors at the start of the line where the
            // token ends.
            int index = (startMatchLine == endMatchLine) ? startIndex : this.GetFirstCharIndexFromLine(endMatchLine);
            Point location = this.GetPositionFromCharIndex(index);

            // clamp x to a valid value in LTR mode; GetPositionFromCharIndex(int) returns a very large x if you specify an index
            // out of the length of the string. In multi-line text boxes, the endIndex might be at the next line with no characters in it,
            // in which case, the context menu should be aligned to the left
            if (location.X > 65000)
                location.X = 2;

            // if our text box is in RTL mode, a single-line span shifts x by the width of the text span,
            // otherwise the x position is mirrored (x = total width - x)
            if (this.RightToLeft == RightToLeft.Yes)
            {
                if (startMatchLine == endMatchLine)
                {
                    TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
                    Size textSize = TextRenderer.MeasureText(this.Text.Substring(startIndex, endIndex - startIndex), this.Font, new Size(this.Width, this.Font.Height), flags);
                    location.X += textSize.Width - 2;
                }
                else
                {
                    location.X = this.Width - location.X;
                }
            }
            // Vertical gap below the text line: 1 pixel when multiline, 3 otherwise.
            int offset = this.Multiline ? 1 : 3;
            return new Point(location.X, location.Y + this.Font.Height + offset);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
