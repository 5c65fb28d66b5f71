using System;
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
