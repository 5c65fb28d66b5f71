using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Edits the values of a multi-valued token, one token text box a value. Each box offers the
    /// control's tokens; a ResolveTokens subscriber may give others.
    /// </summary>
    public class MultivaluedTokenValueControl : MultivaluedControlBase<string>
    {
        /// <summary>
        /// Raised when a value's text box asks for its tokens.
        /// </summary>
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;

        /// <summary>
        /// The tokens each value's text box offers.
        /// </summary>
        public List<TokenListMenuItem> Tokens { get; set; }

        protected override Control CreateValueControl()
        {
            TokenValueTextBox textBox = new TokenValueTextBox();
            textBox.ResolveTokens += HandleValue_ResolveTokens;
            return textBox;
        }

        /// <summary>
        /// An empty value is the unfilled new row.
        /// </summary>
        protected override bool IsItemValueDefault(MultivaluedItemBase<string> item)
        {
            return string.IsNullOrEmpty(item.Value);
        }

        private void HandleValue_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = Tokens;
            ResolveTokens?.Invoke(this, e);
        }

        private class TokenValueTextBox : TokenTextBox, MultivaluedControlBase<string>.IValueControl<string>
        {
            private MultivaluedItemBase<string> parent;

            public TokenValueTextBox()
            {
                TextChanged += (sender, e) => ValueModified?.Invoke(this, EventArgs.Empty);
            }

            // Typing reports ValueModified; like the text box rows of MultivaluedTextboxControl, a row
            // commits nothing of its own.
            public event EventHandler<ChangedEventArgs<string>> ValueCommitted { add { } remove { } }

            public event EventHandler ValueModified;

            public event KeyEventHandler KeyPressed;

            public string Value
            {
                get { return Text; }
                set { Text = value; }
            }

            MultivaluedItemBase<string> MultivaluedControlBase<string>.IValueControl<string>.Parent
            {
                get { return parent; }
                set { parent = value; }
            }

            /// <summary>
            /// Enter and Shift+Enter go to the container first, which moves between the values.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                if (keyData == Keys.Enter || keyData == (Keys.Shift | Keys.Enter))
                {
                    KeyEventArgs e = new KeyEventArgs(keyData);
                    KeyPressed?.Invoke(this, e);
                    if (e.Handled)
                        return true;
                }
                return base.ProcessDialogKey(keyData);
            }
        }
    }
}
