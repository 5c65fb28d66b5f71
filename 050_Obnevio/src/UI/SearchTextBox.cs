using Obnevio.ComponentModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// User control that wraps a masked text field, a grey instructions label and a clear button.
    /// SearchTextChanged is raised on every edit, or only on Enter and focus loss when
    /// OnlySearchWhenCompleted is set. SearchReset is raised after the clear button empties the
    /// text.
    /// </summary>
    public class SearchTextBox : RtlUserControl, ISupportEditMenu
    {
        public event EventHandler SearchTextChanged;
        public event EventHandler SearchReset;

        private static Image searchImage;
        private static Image clearImage;

        private bool onlySearchWhenCompleted;
        private DateTime? timeOfGotFocus;

        private System.ComponentModel.IContainer components;
        private LfMaskedField uxTextBox;
        private FlatButton uxClear;
        private System.Windows.Forms.Label uxInstructions;

        /// <summary>
        /// Creates a new SearchTextBox
        /// </summary>
        public SearchTextBox()
        {
            InitializeComponent();
            this.DoubleBuffered = true;

            uxTextBox.ShowToolTipForLongText = false;
            uxTextBox.GotFocus += new EventHandler(this.uxTextBox_GotFocus);
            uxTextBox.LostFocus += new EventHandler(this.uxTextBox_LostFocus);
            uxClear.GotFocus += new EventHandler(this.uxClear_GotFocus);
            uxInstructions.GotFocus += new EventHandler(this.uxInstructions_GotFocus);

            // InitializeComponent sets DisabledImage to null, so these must come after it. With
            // the AlternateImage disabled style, the button shows the search icon while the text
            // is empty and the clear icon once there is text.
            uxClear.DisabledImage = SearchImage;
            uxClear.Image = ClearImage;
        }

        /// <summary>
        /// Gets or sets the value indicating whether the SearchTextChanged event is only raised when the text box loses focus or Enter is pressed, instead of on every text change.
        /// </summary>
        public bool OnlySearchWhenCompleted
        {
            get
            {
                return this.onlySearchWhenCompleted;
            }
            set
            {
                this.onlySearchWhenCompleted = value;
            }
        }

        /// <summary>
        /// Gets or sets text to be displayed in the SearchTextBox when it loses focus.
        /// </summary>
        [Localizable(true)]
        public string Instructions
        {
            get
            {
                return this.uxInstructions.Text;
            }
            set
            {
                this.uxInstructions.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the instructions display area.
        /// </summary>
        public Color InstructionsColor
        {
            get { return this.uxInstructions.ForeColor; }
            set { this.uxInstructions.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the font of the instructions display area.
        /// </summary>
        public Font InstructionsFont
        {
            get { return this.uxInstructions.Font; }
            set { this.uxInstructions.Font = value; }
        }

        /// <summary>
        /// Gets or sets the text of the search box.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get
            {
                return this.uxTextBox.Text;
            }
            set
            {
                this.uxTextBox.Text = value;
            }
        }

        /// <summary>
        /// AutoCompleteMode to the SearchTextBox.
        /// </summary>
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return this.uxTextBox.AutoCompleteMode;
            }
            set
            {
                this.uxTextBox.AutoCompleteMode = value;
            }
        }

        /// <summary>
        /// AutoCompleteSource to the SearchTextBox.
        /// </summary>
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return this.uxTextBox.AutoCompleteSource;
            }
            set
            {
                this.uxTextBox.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// AutoCompleteCustomSource to the SearchTextBox.
        /// </summary>
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return this.uxTextBox.AutoCompleteCustomSource;
            }
            set
            {
                this.uxTextBox.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        /// Created on first use and shared by every instance through the static field. The icon is
        /// disposed right away because ToBitmap returns a separate bitmap.
        /// </summary>
        private static Image SearchImage
        {
            get
            {
                if (searchImage == null)
                {
                    using (var icon = new Icon(Obnevio.Resource.SearchTextBox_Search, 16, 16))
                    {
                        searchImage = icon.ToBitmap();
                    }
                }

                return searchImage;
            }
        }

        private static Image ClearImage
        {
            get
            {
                if (clearImage == null)
                {
                    using (var icon = new Icon(Obnevio.Resource.SearchTextBox_Clear, 16, 16))
                    {
                        clearImage = icon.ToBitmap();
                    }
                }

                return clearImage;
            }
        }

        /// <summary>
        /// Indicates whether the text box can undo the last operation in the text box.
        /// </summary>
        /// <returns>True if the text box can undo the last operation; false if there is no operation to undo.</returns>
        public bool CanUndo()
        {
            return this.uxTextBox.CanUndo();
        }

        /// <summary>
        /// Indicates whether the text box can redo the last operation that was undone in the text box.
        /// </summary>
        /// <returns>True if the text box can redo the last operation that has been undone; false if there is no operation to redo.</returns>
        public bool CanRedo()
        {
            return this.uxTextBox.CanRedo();
        }

        /// <summary>
        /// Indicates whether the text box can cut text to the Windows Clipboard.
        /// </summary>
        /// <returns>True if the text box can call Cut; false otherwise.</returns>
        public bool CanCut()
        {
            return this.uxTextBox.CanCut();
        }

        /// <summary>
        /// Indicates whether the text box can copy text to the Windows Clipboard.
        /// </summary>
        /// <returns>True if the control can call Copy; false otherwise.</returns>
        public bool CanCopy()
        {
            return this.uxTextBox.CanCopy();
        }

        /// <summary>
        /// Indicates whether the text box can paste data from the Windows Clipboard.
        /// </summary>
        /// <returns>True if the control can call Paste; false otherwise.</returns>
        public bool CanPaste()
        {
            return this.uxTextBox.CanPaste();
        }

        /// <summary>
        /// Indicates whether the text box can delete text.
        /// </summary>
        /// <returns>True if the control can call Delete; false otherwise.</returns>
        public bool CanDelete()
        {
            return this.uxTextBox.CanDelete();
        }

        /// <summary>
        /// Indicates whether the text box can select all text.
        /// </summary>
        /// <returns>True if the control can call SelectAll; false otherwise.</returns>
        public bool CanSelectAll()
        {
            return this.uxTextBox.CanSelectAll();
        }

        /// <summary>
        /// Undoes the last edit operation in the text box.
        /// </summary>
        public void Undo()
        {
            this.uxTextBox.Undo();
        }

        /// <summary>
        /// Redoes the last edit operation in the text box.
        /// </summary>
        public void Redo()
        {
            this.uxTextBox.Redo();
        }

        /// <summary>
        /// Moves any selected text in the text box to the Clipboard.
        /// </summary>
        public void Cut()
        {
            this.uxTextBox.Cut();
        }

        /// <summary>
        /// Copies any selected text in the text box to the Clipboard. 
        /// </summary>
        public void Copy()
        {
            this.uxTextBox.Copy();
        }

        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard.
        /// </summary>
        public void Paste()
        {
            this.uxTextBox.Paste();
        }

        /// <summary>
        /// Deletes the current selection in the text box.
        /// </summary>
        public void Delete()
        {
            this.uxTextBox.Delete();
        }

        /// <summary>
        /// Selects all the text in the text box.
        /// </summary>
        public void SelectAll()
        {
            this.uxTextBox.SelectAll();
        }

        /// <summary>
        /// Processes a keyboard message and returns a value indicating whether the message was processed.
        /// </summary>
        /// <param name="keyData">A Keys value that specifies the keyboard message to process</param>
        /// <returns>true if the character was processed by the control;  otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter always raises SearchTextChanged, whatever OnlySearchWhenCompleted says, so it
            // also repeats the event for unchanged text in per-keystroke mode. The key still goes
            // on to the base handling.
            if (keyData == Keys.Return)
            {
                OnSearchTextChanged(EventArgs.Empty);
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Paints the border visual style of the SearchTextBox.
        /// </summary>
        /// <param name="e">The PaintEventArgs used.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The border is painted after the base so it lies over the child-free edge of the
            // control. A plain black frame is used where visual styles are unavailable.
            base.OnPaint(e);

            var rect = new Rectangle(0, 0, this.Width, this.Height);
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, rect, System.Windows.Forms.VisualStyles.TextBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawBorder(e.Graphics, rect, Color.Black, ButtonBorderStyle.Solid);
            }
        }

        protected virtual void OnSearchTextChanged(EventArgs e)
        {
            if (this.SearchTextChanged != null)
            {
                this.SearchTextChanged(this, e);
            }
        }

        protected virtual void OnSearchReset(EventArgs e)
        {
            if (this.SearchReset != null)
            {
                this.SearchReset(this, e);
            }
        }


        /// <summary>
        /// Focus given to the control itself is forwarded so that tabbing into it lands in the
        /// editable field.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.uxTextBox.Focus();
        }

        /// <summary>
        /// Repaints the whole control so the border is drawn again at the new size rather than
        /// leaving old edges behind.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        private void uxTextBox_TextChanged(object sender, EventArgs e)
        {
            // The hint shows only when the field is empty and unfocused. This also covers text set
            // in code while the field has no focus.
            this.uxInstructions.Visible = !this.uxTextBox.Focused && string.IsNullOrEmpty(this.uxTextBox.Text);
            // An empty field disables the clear button, which then shows the search icon instead.
            this.uxClear.Enabled = !string.IsNullOrEmpty(this.uxTextBox.Text);

            if (!this.onlySearchWhenCompleted)
            {
                this.OnSearchTextChanged(EventArgs.Empty);
            }
        }

        private void uxClear_Click(object sender, EventArgs e)
        {
            // Setting the text raises TextChanged first. In per-keystroke mode SearchTextChanged
            // is therefore raised with empty text before SearchReset.
            this.uxTextBox.Text = string.Empty;
            this.OnSearchReset(EventArgs.Empty);
        }

        private void uxInstructions_GotFocus(object sender, EventArgs e)
        {
            this.uxTextBox.Focus();
        }

        /// <summary>
        /// A disabled clear button should not hold focus, so focus moves on to the text field.
        /// </summary>
        private void uxClear_GotFocus(object sender, EventArgs e)
        {
            if (!this.uxClear.Enabled)
            {
                this.uxTextBox.Focus();
            }
        }

        private void uxTextBox_LostFocus(object sender, EventArgs e)
        {
            this.uxInstructions.Visible = !this.uxTextBox.Focused && string.IsNullOrEmpty(this.uxTextBox.Text);
            // Dropping the timestamp keeps a later mouse-up from selecting everything.
            this.timeOfGotFocus = null;

            // In completion mode, losing focus counts as finishing the search, even when the text
            // did not change.
            if (this.onlySearchWhenCompleted)
            {
                this.OnSearchTextChanged(EventArgs.Empty);
            }
        }

        private void uxTextBox_GotFocus(object sender, EventArgs e)
        {
            this.uxInstructions.Visible = !this.uxTextBox.Focused && string.IsNullOrEmpty(this.uxTextBox.Text);
            // The mouse-up of the click that gave focus would place the caret and drop this
            // selection. The timestamp lets uxTextBox_MouseUp select everything again.
            this.uxTextBox.SelectAll();
            this.timeOfGotFocus = DateTime.Now;
        }

        private void uxInstructions_Click(object sender, EventArgs e)
        {
            this.uxTextBox.Focus();
        }

        private void uxTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the first mouse-up after gaining focus is considered. A mouse-up 120 ms after
            // focus selects all, while one after 600 ms keeps the caret. The stamp is cleared
            // either way.
            if (this.timeOfGotFocus != null)
            {
                TimeSpan timeSinceMouseUp = DateTime.Now - this.timeOfGotFocus.Value;
                if (timeSinceMouseUp.TotalMilliseconds < 500)
                {
                    this.uxTextBox.SelectAll();
                }

                this.timeOfGotFocus = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchTextBox));
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxClear = new Obnevio.UI.FlatButton();
            this.uxTextBox = new LfMaskedField();
            this.SuspendLayout();
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.BackColor = System.Drawing.SystemColors.Window;
            this.uxInstructions.ForeColor = System.Drawing.Color.DarkGray;
            this.uxInstructions.Name = "uxInstructions";
            this.uxInstructions.Click += new System.EventHandler(this.uxInstructions_Click);
            // 
            // uxClear
            // 
            resources.ApplyResources(this.uxClear, "uxClear");
            this.uxClear.BorderColor = System.Drawing.Color.Black;
            this.uxClear.DisabledAlpha = ((byte)(200));
            this.uxClear.DisabledImage = null;
            this.uxClear.DisabledStyle = Obnevio.UI.FlatButton.DisabledDrawStyle.AlternateImage;
            this.uxClear.DrawBorder = false;
            this.uxClear.HotColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(220)))), ((int)(((byte)(246)))));
            this.uxClear.Name = "uxClear";
            this.uxClear.PressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(193)))), ((int)(((byte)(224)))));
            this.uxClear.RightToLeftLayout = false;
            this.uxClear.StretchImage = false;
            this.uxClear.TreatDoubleClicksAsTwoSingleClicks = true;
            this.uxClear.Click += new System.EventHandler(this.uxClear_Click);
            // 
            // uxTextBox
            // 
            this.uxTextBox.AllowDrop = true;
            resources.ApplyResources(this.uxTextBox, "uxTextBox");
            this.uxTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTextBox.CaptionText = null;
            this.uxTextBox.Name = "uxTextBox";
            this.uxTextBox.UseInternalContextMenu = true;
            this.uxTextBox.TextChanged += new System.EventHandler(this.uxTextBox_TextChanged);
            this.uxTextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.uxTextBox_MouseUp);
            // 
            // SearchTextBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.uxClear);
            this.Controls.Add(this.uxInstructions);
            this.Controls.Add(this.uxTextBox);
            this.Name = "SearchTextBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
