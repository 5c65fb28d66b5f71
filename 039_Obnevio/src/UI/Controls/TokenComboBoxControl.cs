using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A token combo box that edits a text value: a listed item or any text, tokens included.
    /// </summary>
    public class TokenComboBoxControl : TokenComboBox
    {
        private bool readOnly;
        private bool disableFeatures;

        /// <summary>
        /// Raised when the value changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueChanged;

        /// <summary>
        /// Raised when the tokens in the value are to be resolved for a test.
        /// </summary>
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;

        [DefaultValue("")]
        public string Value
        {
            get { return Text; }
            set { Text = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                Enabled = !value;
            }
        }

        /// <summary>
        /// Turns off the token menus and editors.
        /// </summary>
        [DefaultValue(false)]
        public bool DisableFeatures
        {
            get { return disableFeatures; }
            set { disableFeatures = value; }
        }

        /// <summary>
        /// Whether any text may be typed, or only a listed item chosen.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowEditing
        {
            get { return DropDownStyle != ComboBoxStyle.DropDownList; }
            set { DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }

        [DefaultValue(false)]
        public bool SupportsTokenEditor { get; set; }

        [DefaultValue(false)]
        public bool SupportsGoToDefinition { get; set; }

        [DefaultValue(false)]
        public bool RightToLeftLayout { get; set; }

        /// <summary>
        /// The token text box the value is edited in; null, since this control edits its text
        /// itself.
        /// </summary>
        [Browsable(false)]
        public TokenTextBox TextBox
        {
            get { return null; }
        }

        /// <summary>
        /// The combo box that offers a fixed list to choose from: this control when its style is
        /// DropDownList, else null.
        /// </summary>
        [Browsable(false)]
        public ComboBox ComboBox
        {
            get { return DropDownStyle == ComboBoxStyle.DropDownList ? this : null; }
        }


        private bool cacheTokens = true;
        private IEnumerable<ControlWithTokens.TokenListMenuItem> tokenCache;

        /// <summary>
        /// Whether the tokens a ResolveTokens handler gives are kept, so it is asked only once
        /// (as the token text box does).
        /// </summary>
        [DefaultValue(true)]
        public bool CacheTokens
        {
            get { return cacheTokens; }
            set
            {
                cacheTokens = value;
                if (!value)
                    tokenCache = null;
            }
        }

        /// <summary>
        /// The tokens the value may hold, from the ResolveTokens handlers.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<ControlWithTokens.TokenListMenuItem> Tokens
        {
            get
            {
                if (tokenCache != null && CacheTokens)
                    return tokenCache;
                TokenTextBox.ResolveTokensEventArgs e = new TokenTextBox.ResolveTokensEventArgs();
                OnResolveTokens(e);
                if (CacheTokens)
                    tokenCache = e.Tokens ?? new ControlWithTokens.TokenListMenuItem[0];
                return e.Tokens;
            }
        }

        /// <summary>
        /// Drops the kept tokens, so the next use of Tokens asks the ResolveTokens handlers again.
        /// </summary>
        public void ResetTokenCache()
        {
            tokenCache = null;
        }

        /// <summary>
        /// Has the tokens in the value checked again (after the tokens changed): the TextChanged
        /// handlers run as on an edit, while ValueChanged stays quiet, since the value is the same.
        /// </summary>
        public void ReparseTokens()
        {
            if (!DisableFeatures)
                OnTextChanged(EventArgs.Empty);
        }

        protected virtual void OnResolveTokens(TokenTextBox.ResolveTokensEventArgs e)
        {
            EventHandler<TokenTextBox.ResolveTokensEventArgs> handler = ResolveTokens;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private string lastValue = string.Empty;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            string old = lastValue;
            lastValue = Text;
            EventHandler<ChangedEventArgs<string>> handler = ValueChanged;
            if (handler != null && old != lastValue)
            {
                handler(this, new ChangedEventArgs<string>(old, lastValue));
            }
        }
    }
}
