using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a ObnevioTextBox that supports tokens and a list of items with checkboxes.
    /// Is intended to provide value as a List of Strings.
    /// </summary>

    public class TokenCheckedListBoxControl : RtlUserControl, ControlWithTokens.ISpecifyTextBoxTarget, IValued<List<string>>, IReadOnly
    {
        private List<string> prevValue;
        private bool readOnly = false;

        /// <summary>
        /// is fired when value is changed (i.e. check of item changes or edit of textbox)
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// is fired when token needs to be rendered
        /// </summary>
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;

        /// <summary>
        /// is fired when token needs to be validated
        /// </summary>
        public event EventHandler<TokenTextBoxBase.ValidateTokenEventArgs> ValidateToken;

        /// <summary>
        /// Event fires when value changes
        /// </summary>
        public event EventHandler<ChangedEventArgs<List<string>>> ValueChanged;

        /// <summary>
        /// Creates a new instance of a TokenCheckedListBoxControl
        /// </summary>
        public TokenCheckedListBoxControl()
        {
            InitializeComponent();

            // This limits flicker when the docked children swap visibility.
            DoubleBuffered = true;

            // These handlers are attached after InitializeComponent, because the child fields are
            // created there.
            uxTokenTextbox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.TextBox_ResolveTokens);
            this.uxTokenTextbox.LostFocus += new System.EventHandler(this.Control_LostFocus);
            this.uxTokenTextbox.TokenCorrected += new System.EventHandler<TokenTextBox.TokenCorrectedEventArgs>(this.TextBox_TokenCorrected);
            this.uxTokenTextbox.TokenUpdated += new System.EventHandler<TokenTextBox.TokenUpdatedEventArgs>(this.TextBox_TokenUpdated);


            // The checklist needs the same handler so that leaving the control from checklist mode
            // also commits.
            uxCheckListBox.LostFocus += new EventHandler(Control_LostFocus);
        }

        /// <summary>
        /// Gets or sets whether the TokenTextBox is being displayed
        /// </summary>
        public bool ShowingTokenTextbox
        {
            get
            {
                return uxTokenTextbox.Visible;
            }
            set
            {
                // The two children are docked Fill over the same area. Exactly one of them is
                // visible, and that one decides what Value returns.
                uxTokenTextbox.Visible = value;
                uxCheckListBox.Visible = !value;
            }
        }

        /// <summary>
        /// Gets the Items in the CheckedListBox
        /// </summary>
        public CheckedListBox.ObjectCollection Items
        {
            get
            {
                return uxCheckListBox.Items;
            }
        }

        /// <summary>
        /// The zero-based index of the first selected character in the text of the control.
        /// </summary>
        /// <returns>
        /// A zero-based index of the first selected character in the control.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The value of <see cref="P:Obnevio.UI.TokenCheckedListBoxControl.SelectionStart" /> is set to a negative value or is greater than the length of the text of the control. </exception>
        public int SelectionStart
        {
            get { return uxTokenTextbox.SelectionStart; }
            set { uxTokenTextbox.SelectionStart = value; }
        }

        /// <summary>
        /// Gets or sets the number of characters selected in the text box.
        /// </summary>
        /// <returns>
        /// The number of characters selected in the text box.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The specified value is less than zero. </exception>
        public int SelectionLength
        {
            get { return uxTokenTextbox.SelectionLength; }
            set { uxTokenTextbox.SelectionLength = value; }
        }

        /// <summary>
        /// Gets or sets the text contained with the TokenCheckedListBoxControl
        /// </summary>
        public override string Text
        {
            get { return uxTokenTextbox.Text; }
            // Assigning text goes through TextBox_TextChanged, so a non-empty value switches the
            // control to text-box mode.
            set { uxTokenTextbox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item in a ComboBox.
        /// </summary>
        public int SelectedIndex
        {
            get { return uxCheckListBox.SelectedIndex; }
            set { uxCheckListBox.SelectedIndex = value; }
        }

        /// <summary>
        /// Gets or sets currently selected item in the ComboBox.
        /// </summary>
        public object SelectedItem
        {
            get { return uxCheckListBox.SelectedItem; }
            set { uxCheckListBox.SelectedItem = value; }
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.Value"/>
        /// </summary>
        public List<string> Value
        {
            get
            {
                List<string> value = new List<string>();

                // In text mode the list always holds exactly one entry, the raw text. Otherwise it
                // holds the checked items in list order, for example items A, B, C with A and C
                // checked gives ["A", "C"].
                if (ShowingTokenTextbox)

                    value.Add(uxTokenTextbox.Text);

                else
                    foreach (string item in uxCheckListBox.CheckedItems)
                        value.Add(item);

                return value;
            }
            set
            {
                // value must not be null. An empty list switches to the checklist and clears every
                // check.
                if (value.Count == 0)
                {
                    ShowingTokenTextbox = false;

                    for (int i = 0; i < uxCheckListBox.Items.Count; i++)
                        uxCheckListBox.SetItemChecked(i, false);
                }
                else if (value.Count == 1 && !uxCheckListBox.Items.Contains(value[0]))
                {
                    ShowingTokenTextbox = true;
                    // Setting the text can raise TextChanged, and TextBox_TextChanged then sets
                    // visibility from the text. Empty text therefore leaves the checklist showing.
                    uxTokenTextbox.Text = value[0];
                }
                else
                {
                    ShowingTokenTextbox = false;

                    for (int i = 0; i < uxCheckListBox.Items.Count; i++)
                        uxCheckListBox.SetItemChecked(i, value.Contains((string)uxCheckListBox.Items[i]));
                }
            }
        }

        /// <summary>
        ///  same as <see cref="ControlWithTokens.SupportsGoToDefinition"/>
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("TokenTextBox")]
        public bool SupportsGoToDefinition
        {
            get { return uxTokenTextbox.SupportsGoToDefinition; }
            set { uxTokenTextbox.SupportsGoToDefinition = value; }
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.CacheTokens"/>
        /// </summary>
        [DefaultValue(true)]
        [Category("TokenTextBox")]
        public bool CacheTokens
        {
            get { return uxTokenTextbox.CacheTokens; }
            set { uxTokenTextbox.CacheTokens = value; }
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.SupportsTokenEditor"/>
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool SupportsTokenEditor
        {
            get { return uxTokenTextbox.SupportsTokenEditor; }
            set { uxTokenTextbox.SupportsTokenEditor = value; }
        }

        /// <summary>
        /// Indicates if this control is in read-only mode
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                // The children are touched only on a real change. CheckedListBox has no ReadOnly
                // property, so it is disabled instead.
                if (readOnly != value)
                {
                    readOnly = value;
                    uxTokenTextbox.ReadOnly = value;
                    uxCheckListBox.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// gets the internal SelneDorBox control
        /// </summary>
        SelneDorBox ControlWithTokens.ISpecifyTextBoxTarget.TextBox
        {
            get { return uxTokenTextbox; }
        }

        /// <summary>
        /// gets the internal TokenTextBox control
        /// </summary>
        protected TokenTextBox TextBox
        {
            get { return uxTokenTextbox; }
        }

        /// <summary>
        /// gets the CheckListBox control within the TokenCheckedListBoxControl
        /// </summary>
        protected CheckedListBox CheckListBox
        {
            get { return uxCheckListBox; }
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.ResetTokenCache"/>
        /// </summary>
        public void ResetTokenCache()
        {
            uxTokenTextbox.ResetTokenCache();
        }

        /// <summary>
        ///  same as <see cref="ControlWithTokens.ReparseTokens"/>
        /// </summary>
        public void ReparseTokens()
        {
            uxTokenTextbox.ReparseTokens();
        }

        /// <summary>
        /// Selects all text in the text box.
        /// </summary>
        public void SelectAll()
        {
            uxTokenTextbox.SelectAll();
        }

        /// <summary>
        /// Event fires when text changes
        /// </summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, e);
        }

        /// <summary>
        /// same as <see cref="Control.BackColor"/>
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                // Only the checklist receives the color here. The text box keeps its own.
                uxCheckListBox.BackColor = value;
                base.BackColor = value;
            }
        }

        /// <summary>
        /// same as <see cref="Control.ForeColor"/>
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                uxCheckListBox.ForeColor = value;
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.OnResolveTokens"/>
        /// </summary>
        protected virtual void OnResolveTokens(TokenTextBox.ResolveTokensEventArgs e)
        {
            if (ResolveTokens != null)
                ResolveTokens(this, e);
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.OnValidateToken"/>
        /// </summary>
        protected virtual void OnValidateToken(TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            if (ValidateToken != null)
                ValidateToken(this, e);
        }

        /// <summary>
        /// same as <see cref="ControlWithTokens.OnValueChanged"/>
        /// </summary>
        protected virtual void OnValueChanged(ChangedEventArgs<List<string>> e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void CommitValue()
        {
            // prevValue is null until the first commit, so the first ValueChanged carries null as
            // its old value.
            if (prevValue == null || !prevValue.SequenceEqual(Value))
            {
                OnValueChanged(new ChangedEventArgs<List<string>>(prevValue, Value));
                // This stores a list built separately from the one passed in the event.
                prevValue = Value;
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // The two modes follow the text. Any non-empty text shows the text box, and clearing
            // it returns to the checklist. Value reads whichever one is visible.
            ShowingTokenTextbox = !string.IsNullOrEmpty(uxTokenTextbox.Text);
            // TextChanged fires on every edit. ValueChanged fires only from CommitValue.
            OnTextChanged(e);
        }

        private void TextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            OnResolveTokens(e);
        }

        private void Control_LostFocus(object sender, EventArgs e)
        {
            // use this instead of interior enter/leave events to do work only when entire control has focus;
            if (!ContainsFocus)
            {
                CommitValue();
            }
        }

        /// <summary>
        /// A token change in the text box commits at once, without waiting for focus to leave.
        /// </summary>
        private void TextBox_TokenUpdated(object sender, TokenTextBox.TokenUpdatedEventArgs e)
        {
            CommitValue();
        }

        private void TextBox_TokenCorrected(object sender, TokenTextBox.TokenCorrectedEventArgs e)
        {
            CommitValue();
        }

        private void TextBox_ValidateToken(object sender, TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            OnValidateToken(e);
        }

        /// <summary>
        /// Sets the border style
        /// </summary>
        /// <param name="borderStyle">a System.Windows.Forms.BorderStyle</param>
        public void SetBorderStyle(BorderStyle borderStyle)
        {
            // The outer border and both children's borders are set together so either mode shows
            // the same frame.
            BorderStyle = borderStyle;
            uxCheckListBox.BorderStyle = borderStyle;
            uxTokenTextbox.BorderStyle = borderStyle;
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing"> </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxCheckListBox = new System.Windows.Forms.CheckedListBox();
            this.uxTokenTextbox = new Obnevio.UI.TokenTextBox();
            this.SuspendLayout();
            // 
            // uxCheckListBox
            // 
            this.uxCheckListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxCheckListBox.CheckOnClick = true;
            this.uxCheckListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxCheckListBox.FormattingEnabled = true;
            this.uxCheckListBox.Location = new System.Drawing.Point(0, 0);
            this.uxCheckListBox.Name = "uxCheckListBox";
            this.uxCheckListBox.Size = new System.Drawing.Size(119, 21);
            this.uxCheckListBox.TabIndex = 1;
            // 
            // uxTokenTextbox
            // 
            this.uxTokenTextbox.AllowDrop = true;
            this.uxTokenTextbox.CaptionText = null;
            this.uxTokenTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxTokenTextbox.Location = new System.Drawing.Point(0, 0);
            this.uxTokenTextbox.Multiline = true;
            this.uxTokenTextbox.Name = "uxTokenTextbox";
            this.uxTokenTextbox.ShowTokenEditorText = null;
            this.uxTokenTextbox.Size = new System.Drawing.Size(119, 21);
            this.uxTokenTextbox.SupportsTokenEditor = true;
            this.uxTokenTextbox.SupportsGoToDefinition = false;
            this.uxTokenTextbox.TabIndex = 2;
            this.uxTokenTextbox.UseInternalContextMenu = true;
            this.uxTokenTextbox.Visible = false;
            this.uxTokenTextbox.ValidateToken += new System.EventHandler<Obnevio.UI.TokenTextBoxBase.ValidateTokenEventArgs>(this.TextBox_ValidateToken);
            this.uxTokenTextbox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            // 
            // TokenCheckedListBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCheckListBox);
            this.Controls.Add(this.uxTokenTextbox);
            this.Name = "TokenCheckedListBoxControl";
            this.Size = new System.Drawing.Size(119, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private CheckedListBox uxCheckListBox;
        private TokenTextBox uxTokenTextbox;

        #endregion
    }
}
