using Obnevio.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// A token text box hosted in a control that offers a token menu
    /// </summary>
    public class TokenTextBoxWithMenu : ControlWithTokens, Obnevio.ComponentModel.IValued<string>
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Last value reported through ValueChanged or set through Value. ValueChanged fires only
        /// when the text differs from it at focus loss.
        /// </summary>
        private string prevValue = String.Empty;
        private TokenTextBox uxTextbox;

        #region Events

        /// <summary>
        /// Event that is fired when the value of this control changes
        /// Note: this event is fired when the control loses focus.
        /// </summary>
        public event EventHandler<Obnevio.ChangedEventArgs<string>> ValueChanged;
        /// <summary>
        /// Fired when TokenTextBox.ValidateToken is fired.
        /// Customers can use this event to customize the TokenTextBox.
        /// </summary>
        public event EventHandler<TokenTextBoxBase.ValidateTokenEventArgs> ValidateToken;
        /// <summary>
        /// Fired before the token editor is launched.  This event is launched from the token button
        /// or the from the show token editor menu item. 
        /// </summary>
        public event System.ComponentModel.CancelEventHandler BeforeShowTokenEditor;
        /// <summary>
        /// Fired after the token editor has been closed.
        /// </summary>
        public event EventHandler AfterShowTokenEditor;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the reference to the text box
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Obnevio.UI.TokenTextBox TextBox 
        {
            get { return this.uxTextbox; }
        }

        /// <summary>
        /// Gets or sets the text of the text box.
        /// </summary>
        public string Value 
        {
            get 
            { 
                return this.uxTextbox.Text;
            }
            set 
            {
                if (this.uxTextbox.Text != value)
                {
                    this.uxTextbox.Text = value;
                    // Programmatic sets move the baseline too, so they raise no ValueChanged on
                    // the next focus loss.
                    this.prevValue = value;
                }
            }
        }

        #endregion

        public TokenTextBoxWithMenu()
        {
            InitializeComponent();
            // Keeps the text box from growing past its host; the Resize handler repeats this for
            // every later size.
            this.uxTextbox.MaximumSize = new Size(this.Width, this.Height);
            this.uxTextbox.ResolveTokens += this.HandleResolveTokens;
            this.uxTextbox.LostFocus += this.Textbox_LostFocus;
            // The inner text box's events are raised again with this control as sender, so
            // subscribers see the wrapper. A cancel set in BeforeShowTokenEditor travels back
            // through the same args object.
            this.uxTextbox.ValidateToken += this.OnValidateToken;
            this.uxTextbox.BeforeShowTokenEditor += this.OnBeforeShowTokenEditor;
            this.uxTextbox.AfterShowTokenEditor += this.OnAfterShowTokenEditor;
        }

        #region Protected Methods

        /// <summary>
        ///  Raises the ValueChanged event
        /// </summary>
        /// <param name="e">Arguments to the ValueChanged event</param>
        protected virtual void OnValueChanged(ChangedEventArgs<string> e)
        {
            if (this.ValueChanged != null)
                this.ValueChanged(this, e);
        }

        private void OnValueChanged(string oldValue, string newValue)
        {
            this.OnValueChanged(new ChangedEventArgs<string>(oldValue, newValue));
        }

        protected virtual void OnValidateToken(object sender, TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            if (this.ValidateToken != null)
                this.ValidateToken(this, e);
        }

        #endregion

        #region Private Methods / Event Handlers

        private void HandleResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // The text box resolves tokens from this control's full token set.
            e.Tokens = this.AllTokens;
        }

        private void Textbox_LostFocus(object sender, EventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                // Handlers receive the old and new text. The baseline moves only after they run,
                // so a second focus loss with no edit raises nothing.
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        private void OnBeforeShowTokenEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.BeforeShowTokenEditor != null)
                this.BeforeShowTokenEditor(this, e);
        }

        private void OnAfterShowTokenEditor(object sender, EventArgs e)
        {
            if (this.AfterShowTokenEditor != null)
                this.AfterShowTokenEditor(this, e);
        }

        private void TokenTextBoxWithMenu_Resize(object sender, EventArgs e)
        {
            this.uxTextbox.MaximumSize = new Size(this.Width, this.Height);
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Deserialization

        /// <summary>
        /// Text is capped at 7000 characters, and path-character restriction is off, so any
        /// character may be typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxTextbox = new Obnevio.UI.TokenTextBox();
            this.SuspendLayout();
            // 
            // uxTextbox
            // 
            ((Obnevio.UI.TokenTextBoxBase)(this.uxTextbox)).RestrictCharactersToValidPathCharacters = false;
            this.uxTextbox.AllowDrop = true;
            this.uxTextbox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.uxTextbox.CaptionText = null;
            this.uxTextbox.Location = new Point(0, 0);
            this.uxTextbox.Margin = new System.Windows.Forms.Padding(0);
            this.uxTextbox.MaxLength = 7000;
            this.uxTextbox.Name = "uxTextbox";
            this.uxTextbox.ShowTokenEditorText = null;
            this.uxTextbox.Size = new Size(102, 20);
            this.uxTextbox.SupportsGoToDefinition = false;
            this.uxTextbox.SupportsTokenEditor = true;
            this.uxTextbox.TabIndex = 0;
            this.uxTextbox.UseInternalContextMenu = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTextbox);
            this.InputControl = this.uxTextbox;
            this.Name = "TokenTextBoxWithMenu";
            this.Resize += this.TokenTextBoxWithMenu_Resize;
            this.Controls.SetChildIndex(this.uxTextbox, 0);
            this.ShowTokenDialogItem = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
