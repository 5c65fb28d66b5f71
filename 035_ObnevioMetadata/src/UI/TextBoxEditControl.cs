namespace Obnevio.Metadata.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Metadata;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI.EditPanel;
    using Obnevio.Metadata.UI.Error;


    /// <summary>
    /// Basic user control for editing Metadata value that is handled as a string
    /// </summary>
    public class TextBoxEditControl : MetadataEditPanelControlBase, ISupportEditMenu
    {
        private IContainer components;
        /// <summary>
        /// Text typed here is committed to Value on LostFocus or by SaveValue, not on each
        /// keystroke.
        /// </summary>
        private SelneDorBox textBox;

        /// <summary>
        /// Creates an instance of <see cref="TextBoxEditControl"/>
        /// </summary>
        public TextBoxEditControl()
        {
            InitializeComponent();
            // Losing focus commits the text, so an edit is saved when the user tabs or clicks
            // away.
            this.textBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
        }
  
        #region MetadataEditPanelControlEvents
        /// <summary>
        /// Raised when the text box text changed
        /// </summary>
		protected override void OnTextChanged(EventArgs e)
        {
			base.OnTextChanged (e);
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Commits value changed to value
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            SaveValue();
        }
        #endregion

        /// <summary>
        /// Attempts to edit the contents of the control.  
        /// Selects all the text in the text box
        /// </summary>
		public override void EditValue()
        {
            // If the box already has focus, a second call moves on to the next property instead.
            if (this.textBox.Focused)
            {
                SelectNextProperty();
                return;
            }

            // All text is selected so that typing replaces the whole value.
            this.textBox.SelectAll();
            this.textBox.Select();
        }

        /// <summary>
        /// Attempts to edit the contents of the controlfor this property.  Selects all the text in the text box
        /// </summary>
        public override void EditProperty()
        {
            this.textBox.SelectAll();
            this.textBox.Select();
        }

		/// <summary>
		/// Saves the value from the control back to the Metadata value, to indicate that the
		/// control's value is ready to be used.
		/// </summary>
		public override void SaveValue()
		{
            try
            {
                // A Value that is not a string reads as null here, so it is always replaced by the
                // text.
                String setValue = this.textBox.Text;
                String existing = this.Value as String;
                // Skipping an equal assignment avoids a value change, which would reload the box
                // through OnValueChanged.
                if (setValue != existing)
                    this.Value = setValue;
                this.ValidationMessage = null;
                this.IsValid = true;
            }
            catch (Exception e)
            {
                // If the setter fails, the user's text stays in the box and the control is marked
                // invalid with the exception message. Nothing is rethrown.
                this.ValidationMessage = e.Message;
                this.IsValid = false;
            }
		}
        
		/// <summary>
		/// Loads the value from the Metadata value to the control, to indicate that
		/// the control's value needs refreshed from the Metadata value.
		/// </summary>
		public override void LoadValue()
		{
			// A null value loads as empty text; any other value uses ToString.
			if (this.Value != null)
                this.textBox.Text = this.Value.ToString();
			else
                this.textBox.Text = string.Empty;
		}

        /// <summary>
        /// Handles the value changed
        /// </summary>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Any value change rewrites the box text and discards unsaved typing.
            LoadValue();
        }

        /// <summary>
        /// True if the text box in the control supports multiple lines, false otherwise
        /// </summary>
        protected bool Multiline
        {
            get { return this.textBox.Multiline; }
            set
            {
                // Vertical scroll bars appear only with multiline.
                this.textBox.Multiline = value;
                this.textBox.ScrollBars = value ? 
                    ScrollBars.Vertical :
                    ScrollBars.None;
            }
        }

        /// <summary>
        /// Gets or sets the current font used by the text box
        /// </summary>
        protected System.Drawing.Font Font
        {
            // This hides Control.Font, so this.Font here and in derived classes means the text box
            // font.
            get { return this.textBox.Font; }
            set { this.textBox.Font = value; }
        }

        #region ISupportEditMenu Implementation

        /// <summary>
        /// True if the text box in the control can undo, false otherwise
        /// </summary>
        public bool CanUndo()
        {
            return this.textBox.CanUndo();
        }

        /// <summary>
        /// True if the text box in the control can redo, false otherwise
        /// </summary>
        public bool CanRedo()
        {
            return this.textBox.CanRedo();
        }

        /// <summary>
        /// True if the text box in the control can cut, false otherwise
        /// </summary>
        public bool CanCut()
        {
            return this.textBox.CanCut();
        }

        /// <summary>
        /// True if the text box in the control can copy, false otherwise
        /// </summary>
        public bool CanCopy()
        {
            return this.textBox.CanCopy();
        }

        /// <summary>
        /// True if the text box in the control can paste, false otherwise
        /// </summary>
        public bool CanPaste()
        {
            return this.textBox.CanPaste();
        }

        /// <summary>
        /// True if the text box in the control can delete, false otherwise
        /// </summary>
        public bool CanDelete()
        {
            return this.textBox.CanDelete();
        }

        /// <summary>
        /// True if the text box in the control can select all, false otherwise
        /// </summary>
        public bool CanSelectAll()
        {
            return this.textBox.CanSelectAll();
        }

        /// <summary>
        /// Causes Text box in the control to undo its last operation
        /// </summary>
        public void Undo()
        {
            this.textBox.Undo();
        }

        /// <summary>
        /// Causes Text box in the control to redo its last operation
        /// </summary>
        public void Redo()
        {
            this.textBox.Redo();
        }

        /// <summary>
        /// Moves the current selection in the text box to the Clipboard.
        /// </summary>
        public void Cut()
        {
            this.textBox.Cut();
        }

        /// <summary>
        /// Copies the current selection in the text box to the Clipboard.
        /// </summary>
        public void Copy()
        {
            this.textBox.Copy();
        }

        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard.
        /// </summary>
        public void Paste()
        {
            this.textBox.Paste();
        }

        /// <summary>
        /// Deletes the selected text in the text box       
        /// </summary>
        public void Delete()
        {
            this.textBox.Delete();
        }

        /// <summary>
        /// Selects all text in the text box
        /// </summary>
        public void SelectAll()
        {
            this.textBox.SelectAll();
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.textBox = new SelneDorBox();
            this.textBox.UseInternalContextMenu = true;
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.AllowDrop = true;
            this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox.Location = new System.Drawing.Point(0, 0);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(150, 20);
            this.textBox.TabIndex = 0;
            // 
            // TextBoxEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox);
            this.Name = "TextBoxEditControl";
            this.Size = new System.Drawing.Size(150, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
